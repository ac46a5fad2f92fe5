using UnityEngine;

/// <summary>
/// Gives the cars the scene's lighting and selects the shader variant for the number of specular lights.
/// </summary>
public static class InterpolatedSplineLighting
{
    private const string kSpecLightsKeyword = "SPEC_LIGHTS_";

    private static readonly InterpolatedSplineLightingNode s_defaultLighting = new InterpolatedSplineLightingNode();

    public static InterpolatedSplineLightingNode GetLights(SplineLightingNode node, Vector3 position)
    {
        return node != null ? node.Lighting : s_defaultLighting;
    }

    public static void SetShaderKeywords(Material material, int specLightCount)
    {
        for (int i = ShaderLods.MinSpecularLights; i <= ShaderLods.MaxSpecularLights; ++i)
        {
            if (i == specLightCount)
            {
                material.EnableKeyword(kSpecLightsKeyword + i);
            }
            else
            {
                material.DisableKeyword(kSpecLightsKeyword + i);
            }
        }
    }
}
