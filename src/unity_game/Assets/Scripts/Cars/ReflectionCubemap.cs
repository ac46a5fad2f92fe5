using UnityEngine;

/// <summary>
/// A reflection captured at a place in a scene, which the cars near it reflect.
/// </summary>
public class ReflectionCubemap : MonoBehaviour
{
    [SerializeField] private Texture m_cubemap;

    public void SetShaderProperties(Material material, ReflectionCubemapPropertyIDs ids)
    {
        material.SetTexture(ids.Cubemap, m_cubemap);
        material.SetVector(ids.Position, transform.position);
    }

    public static void SetNullShaderProperties(Material material, ReflectionCubemapPropertyIDs ids)
    {
        material.SetTexture(ids.Cubemap, null);
    }
}
