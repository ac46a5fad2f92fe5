/*
 * Pre-compiles shaders by drawing a tiny triangle with every material found in the active scene
 * just in front of the main camera, spread over several frames by the Warmup coroutine. Init must
 * run first to build that triangle. Car paint and car detail materials are drawn once per
 * reflection-cubemap and specular-light combination allowed by ShaderLods, with one frame yielded
 * per combination, while every other material is drawn once. Variants added through AddVariant are
 * warmed at the end, and Warming stays true while the coroutine runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;


public static class ShaderWarmup
{
    /// <summary>
    /// Filled only by AddVariant and warmed at the end of each Warmup.
    /// </summary>
    static ShaderVariantCollection Variants = new ShaderVariantCollection();
    static Mesh Mesh;
    
    public static bool Warming { get; private set; }
    
    public static void Init()
    {
        Mesh = CreateMesh();
    }
    
    /// <summary>
    /// An iterator meant to run as a coroutine; each yield of null resumes on the next frame. With
    /// cubemap blending on and NumSpecularLights 2 there are 2 × 2 = 4 car passes, taking four
    /// frames after the first three.
    /// </summary>
    public static System.Collections.IEnumerator Warmup()
    {
        Warming = true;
        
        // We have to wait a few frames for renderers to have had a chance to start up their
        // instances and Start() methods.
        yield return null;
        yield return null;
        yield return null;
        
        // Collected only after the waited frames, so renderers created during start-up are
        // included.
        List<Material> genericMaterials;
        List<Material> carMaterials;
        GetAllSceneMaterials(out genericMaterials, out carMaterials);
        
        // Just render all scene materials in front of the main camera.
        Camera camera = Camera.main;
        if (camera != null)
        {
            Stopwatch sw = Stopwatch.StartNew();
            
            // One unit ahead along the view, using the camera's rotation, so the small triangle
            // lies inside the view.
            Vector3 pos = camera.transform.position + camera.transform.forward * 1;
            Quaternion rot = camera.transform.rotation;
            
            // First the easy ones.  Just render 'em.
            for (int i = 0; i < genericMaterials.Count; ++i)
            {
                Graphics.DrawMesh(Mesh, pos, rot, genericMaterials[i], 0, camera);
            }

            // Figure out how many variations of Car shaders to render.
            int numCubemapVariants = ShaderLods.ReflectionCubemapBlending ? 2 : 1;
            
            // Now go through car materials. Have to go through cubemap variants.
            for (int iCubemaps = 0; iCubemaps < numCubemapVariants; ++iCubemaps)
            {
                // Pass 0 renders without blending and pass 1 with it.
                bool cubemapBlend = iCubemaps == 1;

                // .. as well as specular light variants.
                for (int iSpecLights = ShaderLods.MinSpecularLights; iSpecLights <= ShaderLods.NumSpecularLights; ++iSpecLights)
                {
                    // Finally, go through all the car materials.
                    for (int iCarRenderer = 0; iCarRenderer < carMaterials.Count; ++iCarRenderer)
                    {
                        Material material = carMaterials[iCarRenderer];
                        ActiveReflectionCubemaps.SetShaderKeywords(material, cubemapBlend);
                        InterpolatedSplineLighting.SetShaderKeywords(material, iSpecLights);
                        
                        Graphics.DrawMesh(Mesh, pos, rot, material, 0, camera);
                    }
                    
                    // Wait for the next frame, so shaders will render, and so we don't block
                    // for too long on any one frame.
                    yield return null;
                }
            }
            
            // The time includes the frames yielded during the car passes, not only the draw calls.
            Debug.Log(Topic.Shader, "Finished shader warmup in {0}ms", sw.Elapsed.TotalSeconds * 1000d);
        }
        else
        {
            Debug.LogError(Topic.Shader, "Fuck!  Shader Warmup didn't run as we have no main camera!");
            // Debug.Break pauses the editor but does not stop this code, so the variant warmup
            // below and the reset of Warming still run.
            Debug.Break();
        }
        
        // NOTE:  This appears to either not work, or will be extremely slow, when VR is enabled?!
        Variants.WarmUp();
        
        Warming = false;
    }
    
    /// <summary>
    /// Must be called before Warmup for the variant to be warmed. A shader that cannot be found is
    /// logged and skipped, and a variant already in the collection is not added again.
    /// </summary>
    public static void AddVariant(string shaderName, string[] keywords, PassType passType)
    {
        Shader shader = Shader.Find(shaderName);
        if (shader == null)
        {
            Debug.LogError(Topic.Shader, "Can't find shader '{0}'", shaderName);
            return;
        }
        
        try
        {
            ShaderVariantCollection.ShaderVariant variant = new ShaderVariantCollection.ShaderVariant();
            variant.shader = shader;
            variant.passType = passType;
            variant.keywords = keywords;
            
            if (!Variants.Contains(variant))
            {
                // warning CS0618: `UnityEngine.ShaderVariantCollection.Add(UnityEngine.ShaderVariantCollection/ShaderVariant)' is obsolete: 'Use Shader.WarmupAllShaders instead'
                #pragma warning disable 0618
                Variants.Add(variant);
                #pragma warning restore 0618
            }
        }
        catch (ArgumentException)
        {
            // An ArgumentException from building or adding the variant is logged with its keywords
            // joined by spaces, and the variant is left out.
            Debug.LogError(Topic.Shader, "Bad shader variant keyword combo for {0}: {1}", (shader != null) ? shader.name : "null", (keywords == null) ? "null" : keywords.Join(" "));
        }
    }
    
    /// <summary>
    /// Each keyword is followed by a space, so {"A","B"} logs "VARIANT: A B " with a trailing
    /// space.
    /// </summary>
    static void LogVariant(string[] keywords)
    {
        string keywordList = string.Empty;
        foreach (string keyword in keywords)
        {
            keywordList += keyword + " ";
        }

        Debug.Log(Topic.Shader, "VARIANT: " + keywordList);
    }

    /// <summary>
    /// A single triangle 0.2 wide and 0.141 tall with normals along +Z, so each material covers
    /// only a few pixels at one unit from the camera.
    /// </summary>
    static Mesh CreateMesh()
    {
        const float size = 0.1f;
        
        Vector3[] tri = new Vector3[3];
        tri[0] = new Vector3(-size, 0, 0);
        tri[1] = new Vector3( 0, 0.141f, 0);
        tri[2] = new Vector3( size, 0, 0);

        Vector3[] normals = new Vector3[3];
        normals[0] = new Vector3(0, 0, 1);
        normals[1] = new Vector3(0, 0, 1);
        normals[2] = new Vector3(0, 0, 1);

        Vector2[] uvs = new Vector2[3];
        uvs[0] = new Vector2(0, 0);
        uvs[1] = new Vector2(1, 0);
        uvs[2] = new Vector2(1, 1);

        int[] triangles = new int[3];
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 2;

        Mesh mesh = new Mesh();
        mesh.name = "ShaderWarmup";
        mesh.vertices = tri;
        mesh.normals = normals;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        return mesh;
    }

    static void GetAllSceneMaterials(out List<Material> genericMaterials, out List<Material> carMaterials)
    {
        Stopwatch sw = Stopwatch.StartNew();
        
        // Sets, so a material shared by many renderers is drawn once per pass.
        HashSet<Material> genericMaterialSet = new HashSet<Material>();
        HashSet<Material> carMaterialSet = new HashSet<Material>();
        
        List<Renderer> renderers = FindObjectsOfTypeAll<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            if (renderer != null)
            {
                foreach (Material material in renderer.sharedMaterials)
                {
                    if (material != null && material.shader != null)
                    {
                        // Only these two exact shader names count as car materials; any other
                        // shader goes to the generic set.
                        if (material.shader.name == "Drift/Car Paint" || material.shader.name == "Drift/Car Detail")
                        {
                            carMaterialSet.Add(material);
                        }
                        else
                        {
                            genericMaterialSet.Add(material);
                        }
                    }
                }
            }
        }
        
        genericMaterials = genericMaterialSet.ToList();
        carMaterials = carMaterialSet.ToList();

        Debug.Log(Topic.Shader, "finished finding scene materials in {0}ms", sw.Elapsed.TotalSeconds * 1000d);
    }

    /// <summary>
    /// Searches only the active scene's root objects and their descendants, inactive ones included
    /// through the true argument; other loaded scenes, such as the one holding DontDestroyOnLoad
    /// objects, are not searched.
    /// </summary>
    static List<T> FindObjectsOfTypeAll<T>()
    {
        List<T> results = new List<T>();
        GameObject[] gos = SceneManager.GetActiveScene().GetRootGameObjects();
        for (int i = 0; i < gos.Length; i++)
            results.AddRange(gos[i].GetComponentsInChildren<T>(true));
        return results;
    }
}
