using UnityEngine;

/// <summary>
/// Layer numbers and raycast masks of the game's layers.
/// </summary>
public static class RaycastMask
{
    public static int GetLayer(eLayers layer)
    {
        return LayerMask.NameToLayer(layer.ToString());
    }

    public static int GetIncludeMask(params eLayers[] layers)
    {
        int mask = 0;
        foreach (eLayers layer in layers)
        {
            mask |= 1 << GetLayer(layer);
        }
        return mask;
    }
}
