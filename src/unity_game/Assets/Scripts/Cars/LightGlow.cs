using UnityEngine;

/// <summary>
/// Marks the glow of a car's light; a brake light that only glows when braking says so.
/// </summary>
public class LightGlow : MonoBehaviour
{
    public bool BrakeLightOnly;
}
