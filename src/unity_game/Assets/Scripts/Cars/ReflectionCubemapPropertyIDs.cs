using UnityEngine;

/// <summary>
/// The shader properties of a car material's numbered reflection cubemap slot.
/// </summary>
public class ReflectionCubemapPropertyIDs
{
    public readonly int Cubemap;
    public readonly int Position;

    public ReflectionCubemapPropertyIDs(int index)
    {
        Cubemap = Shader.PropertyToID("_ReflectionCubemap" + index);
        Position = Shader.PropertyToID("_ReflectionCubemapPos" + index);
    }
}
