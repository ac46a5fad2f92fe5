/// <summary>
/// The reflection cubemaps a car shows at one moment, nearest first, with their blend weights.
/// </summary>
public class ActiveReflectionCubemaps
{
    public const int MaxCubemaps = 2;
    private const string kCubemapBlendKeyword = "CUBEMAP_BLEND";

    public int Count;
    public readonly ReflectionCubemap[] Cubemaps = new ReflectionCubemap[MaxCubemaps];
    public readonly float[] Weights = new float[MaxCubemaps];

    public ActiveReflectionCubemaps(int count)
    {
        Count = count;
    }

    public void CopyFrom(ActiveReflectionCubemaps other)
    {
        Count = other.Count;
        for (int i = 0; i < MaxCubemaps; ++i)
        {
            Cubemaps[i] = other.Cubemaps[i];
            Weights[i] = other.Weights[i];
        }
    }

    public void SetShaderKeywords(UnityEngine.Material material)
    {
        SetShaderKeywords(material, Count > 1);
    }

    public static void SetShaderKeywords(UnityEngine.Material material, bool cubemapBlend)
    {
        if (cubemapBlend)
        {
            material.EnableKeyword(kCubemapBlendKeyword);
        }
        else
        {
            material.DisableKeyword(kCubemapBlendKeyword);
        }
    }
}
