/*
 * Pushes lighting constants to global shader properties from Update: two lightmap scales, two
 * reflection cubemap colours, and the direction and squared colour of the first directional light.
 * Outside the editor this happens once and later Updates return early; in the editor it repeats
 * every frame so inspector edits show at once.
 */
using UnityEngine;


[ExecuteInEditMode]
public class ShaderConsts : MonoBehaviour
{
    public float LightmapScale = 2;
    public float LightmapSpecScale = 1;
    public Color ReflectionCubemapAmbientColor = new Color(0.1f, 0.1f, 0.1f, 0);
    public Color ReflectionCubemapSkyColor = new Color(0.25f, 0.25f, 0.25f, 0);

    bool ConstsInitialised;

    /// <summary>
    /// Outside play mode in the editor, forces the highest shader LOD through ShaderLods.
    /// </summary>
    void Awake()
    {
        // In edit mode, start in LOD 0.
        if (Application.isEditor && !Application.isPlaying)
        {
            ShaderLods.SetLod(0);
        }
    }
    
    void Update()
    {
        // Skip updating consts if we've already done it once and we're not
        // in the editor.
        if (ConstsInitialised && !Application.isEditor)
        {
            return;
        }
        
        Shader.SetGlobalFloat("_LightmapScale", LightmapScale);
        Shader.SetGlobalFloat("_LightmapSpecScale", LightmapSpecScale);
        Shader.SetGlobalColor("_ReflectionCubemapAmbientColor", ReflectionCubemapAmbientColor);
        Shader.SetGlobalColor("_ReflectionCubemapSkyColor", ReflectionCubemapSkyColor);
        
        Light[] dirLights = Light.GetLights(LightType.Directional, 0);
        // With no directional light the light globals keep their earlier values; in a player this
        // check happens only on the first Update.
        if (dirLights.Length >= 1)
        {
            Light light = dirLights[0];
            // Negated forward, so the vector points from surfaces toward the light.
            Shader.SetGlobalVector("_EnvLightDir", -light.transform.forward);
            // Intensity is applied before squaring, so it counts twice: colour 0.5 at intensity 2
            // gives 1.0, while 0.5 at intensity 1 gives 0.25.
            Shader.SetGlobalVector("_EnvLightColor", ToLinear(light.color * light.intensity));
        }
        
        ConstsInitialised = true;
    }

    /// <summary>
    /// Squares RGB and leaves alpha: 0.5 becomes 0.25. The overload below replaces alpha instead.
    /// </summary>
    public static Vector4 ToLinear(Color col)
    {
        return new Vector4(col.r * col.r, col.g * col.g, col.b * col.b, col.a);
    }
    
    public static Vector4 ToLinear(Color col, float alpha)
    {
        return new Vector4(col.r * col.r, col.g * col.g, col.b * col.b, alpha);
    }

    /// <summary>
    /// A specular colour whose largest channel is 0.3 scales diffuse RGB by 0.7; any channel at 1
    /// or above gives black diffuse, alpha kept.
    /// </summary>
    public static Color EnergyConserve(Color diff, Color spec)
    {
        float scale = Mathf.Max(1 - spec.maxColorComponent, 0);
        return new Color(diff.r * scale, diff.g * scale, diff.b * scale, diff.a);
    }
}
