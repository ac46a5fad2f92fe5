using UnityEngine;

/// <summary>
/// The reflection cubemaps of the loaded scene; a car reflects the nearest ones, the nearer weighted more.
/// </summary>
public static class ReflectionCubemaps
{
    private static ReflectionCubemap[] s_cubemaps = new ReflectionCubemap[0];
    private static readonly ActiveReflectionCubemaps s_active = new ActiveReflectionCubemaps(0);
    private static readonly float[] s_distances = new float[ActiveReflectionCubemaps.MaxCubemaps];

    public static void Load()
    {
        s_cubemaps = Object.FindObjectsOfType<ReflectionCubemap>();
    }

    public static ActiveReflectionCubemaps GetActiveReflections(Vector3 position)
    {
        s_active.Count = 0;
        foreach (ReflectionCubemap cubemap in s_cubemaps)
        {
            float distance = (cubemap.transform.position - position).magnitude;
            for (int i = 0; i < ActiveReflectionCubemaps.MaxCubemaps; ++i)
            {
                if (i == s_active.Count || distance < s_distances[i])
                {
                    for (int j = ActiveReflectionCubemaps.MaxCubemaps - 1; j > i; --j)
                    {
                        s_active.Cubemaps[j] = s_active.Cubemaps[j - 1];
                        s_distances[j] = s_distances[j - 1];
                    }
                    s_active.Cubemaps[i] = cubemap;
                    s_distances[i] = distance;
                    s_active.Count = Mathf.Min(s_active.Count + 1, ActiveReflectionCubemaps.MaxCubemaps);
                    break;
                }
            }
        }

        // The nearer of two cubemaps weighs more
        float total = s_distances[0] + s_distances[1];
        s_active.Weights[0] = s_active.Count < 2 ? 1.0f : (total > 0.0f ? s_distances[1] / total : 0.5f);
        s_active.Weights[1] = 1.0f - s_active.Weights[0];
        return s_active;
    }
}
