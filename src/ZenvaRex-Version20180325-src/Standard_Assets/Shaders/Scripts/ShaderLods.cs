/*
 * Keeps one global shader quality level and applies it. For a level from 0 to 2, SetLod turns
 * exactly one SHADER_LOD_n keyword on and the other two off, then sets particle shading,
 * reflection cubemap blending, the specular-light count and Unity's shadow and vsync
 * QualitySettings to match. The other setters change a single setting and leave Lod alone, so a
 * later SetLod overwrites them. ShaderWarmup reads ReflectionCubemapBlending and NumSpecularLights
 * to choose which car shader variants to pre-render, so they should be set before a warmup.
 * DebugPanel drives the same setters from buttons and toggles.
 */
using UnityEngine;


[DebuggableClass(DebugPanelFlags.StaticOnly)]
public static class ShaderLods
{
    /// <summary>
    /// Lower numbers mean higher quality; only 0 to 2 get a keyword.
    /// </summary>
    public const int HighLod = 0;
    public const int MidLod  = 1;
    public const int LowLod  = 2;
    
    /// <summary>
    /// Range of NumSpecularLights offered by the debug panel; ShaderWarmup starts its
    /// specular-light loop at the minimum.
    /// </summary>
    public const int MinSpecularLights = 1;
    public const int MaxSpecularLights = 2;
    
    const string ParticleShadingKeyword = "PARTICLE_SHADING";

    /// <summary>
    /// Gets the current shader LOD.
    /// </summary>
    public static int Lod { get; private set; }

    /// <summary>
    /// Gets a value indicating whether particle shading is enabled.
    /// </summary>
    public static bool ParticleShading { get; private set; }
    
    /// <summary>
    /// Gets a value indicating whether cubemap blending is enabled.
    /// </summary>
    public static bool ReflectionCubemapBlending { get; private set; }
    
    /// <summary>
    /// Gets the maxmimum number of interpolated specular lights.
    /// </summary>
    public static int NumSpecularLights { get; private set; }
    
    /// <summary>
    /// Start-up level is mid.
    /// </summary>
    public static void Create()
    {
        SetLod(MidLod);
    }
    
    /// <summary>
    /// For example 2 gives "SHADER_LOD_2".
    /// </summary>
    public static string GetLodKeyword(int lod)
    {
        return "SHADER_LOD_" + lod;
    }
    
    /// <summary>
    /// Traced: SetLod(1) enables SHADER_LOD_1, disables _0 and _2, turns particle shading and
    /// cubemap blending off, allows one specular light, sets High shadows to 30 m and vSyncCount 2.
    /// A value outside 0 to 2 is still stored in Lod, disables all three keywords and takes the
    /// low-quality branch.
    /// </summary>
    public static void SetLod(int lod)
    {
        Lod = lod;
        
        for (int i = HighLod; i <= LowLod; ++i)
        {
            string keyword = GetLodKeyword(i);
            if (i == lod)
            {
                Shader.EnableKeyword(keyword);
            }
            else
            {
                Shader.DisableKeyword(keyword);
            }
        }
        
        // Tweak some other static stuff.
        if (lod == HighLod)
        {
            EnableParticleShading(true);
            EnableReflectionCubemapBlending(true);
            SetNumSpecularLights(2);
            
            QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
            QualitySettings.shadowCascades = 1;
            QualitySettings.shadowDistance = 40;
            
            // A vSyncCount of 1 waits for every vertical blank and 2 for every second one, halving
            // the top frame rate.
            QualitySettings.vSyncCount = 1;
        }
        else if (lod == MidLod)
        {
            EnableParticleShading(false);
            EnableReflectionCubemapBlending(false);
            SetNumSpecularLights(1);

            QualitySettings.shadowResolution = ShadowResolution.High;
            QualitySettings.shadowCascades = 1;
            QualitySettings.shadowDistance = 30;

            QualitySettings.vSyncCount = 2;
        }
        else
        {
            EnableParticleShading(false);
            EnableReflectionCubemapBlending(false);
            SetNumSpecularLights(1);

            QualitySettings.shadowResolution = ShadowResolution.Medium;
            QualitySettings.shadowCascades = 1;
            QualitySettings.shadowDistance = 20;

            QualitySettings.vSyncCount = 2;
        }
    }

    /// <summary>
    /// Unlike the two setters below, this one also flips a global shader keyword, so shaders follow
    /// the flag at once.
    /// </summary>
    public static void EnableParticleShading(bool enable)
    {
        ParticleShading = enable;
        if (enable)
        {
            Shader.EnableKeyword(ParticleShadingKeyword);
        }
        else
        {
            Shader.DisableKeyword(ParticleShadingKeyword);
        }
    }
    
    public static void EnableReflectionCubemapBlending(bool enable)
    {
        // ShaderWarmup reads this to decide whether to render the blended cubemap variant as well.
        ReflectionCubemapBlending = enable;
        // Cubemaps are launched using blend parameters, so no global keywords to set.
    }
    
    public static void SetNumSpecularLights(int max)
    {
        // ShaderWarmup draws car materials once per count from MinSpecularLights up to this value,
        // so below 1 no car pass runs.
        NumSpecularLights = max;
        // Specular lights are launched using blend parameters, so no global keywords to set.
    }

    /// <summary>
    /// Immediate-mode GUI redrawn on each GUI event; every row lists the choices and wraps the
    /// button for the current value in a GuiEnable with a false condition, so only other values can
    /// be picked.
    /// </summary>
    [DebugPanelRender]
    static void DebugPanel()
    {
        const float lodWidth = 75;
        GUILayoutOption buttonWidth = GUILayout.Width(lodWidth);
        
        using (new GuiHorizontal(GuiAlign.Left))
        {
            GUILayout.Label("Shader LOD:");
            for (int i = HighLod; i <= LowLod; ++i)
            {
                using (new GuiEnable(i != Lod))
                {
                    if (GUILayout.Button(i.ToString(), buttonWidth))
                    {
                        SetLod(i);
                    }
                }
            }
        }
        
        using (new GuiHorizontal(GuiAlign.Left))
        {
            GUILayout.Label("Particle Shading:");
            // Copied into a local because a property cannot be passed by ref; the setter runs only
            // when Toggle returns true.
            bool particleShading = ParticleShading;
            if (GuiThings.Toggle(ref particleShading, buttonWidth))
            {
                EnableParticleShading(particleShading);
            }
        }
        
        using (new GuiHorizontal(GuiAlign.Left))
        {
            GUILayout.Label("Reflection Cubemap Blending:");
            bool cubemapBlending = ReflectionCubemapBlending;
            if (GuiThings.Toggle(ref cubemapBlending, buttonWidth))
            {
                EnableReflectionCubemapBlending(cubemapBlending);
            }
        }
        
        using (new GuiHorizontal(GuiAlign.Left))
        {
            GUILayout.Label("Specular Lights:");
            for (int i = MinSpecularLights; i <= MaxSpecularLights; ++i)
            {
                using (new GuiEnable(i != NumSpecularLights))
                {
                    if (GUILayout.Button(i.ToString(), buttonWidth))
                    {
                        SetNumSpecularLights(i);
                    }
                }
            }
        }
        
        using (new GuiHorizontal(GuiAlign.Left))
        {
            GUILayout.Label("Shadow Quality:");
            // Walks the ShadowResolution enum down from VeryHigh to Low by decrementing, which
            // relies on its values being consecutive; four buttons result.
            for (ShadowResolution res = ShadowResolution.VeryHigh; (int)res >= (int)ShadowResolution.Low; --res)
            {
                using (new GuiEnable(QualitySettings.shadowResolution != res))
                {
                    if (GUILayout.Button(res.ToString(), GUILayout.Width(100)))
                    {
                        QualitySettings.shadowResolution = res;
                    }
                }
            }
        }
        
        using (new GuiHorizontal(GuiAlign.Left))
        {
            GUILayout.Label("Shadow Distance:");
            // Eight buttons, 30 m to 100 m in 10 m steps; the float shadowDistance is compared
            // with the int.
            for (int i = 30; i <= 100; i += 10)
            {
                using (new GuiEnable(QualitySettings.shadowDistance != i))
                {
                    if (GUILayout.Button("{0}m".Args(i), buttonWidth))
                    {
                        QualitySettings.shadowDistance = i;
                    }
                }
            }
        }
    }
}
