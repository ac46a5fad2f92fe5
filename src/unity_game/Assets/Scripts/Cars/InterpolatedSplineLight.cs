using System;
using UnityEngine;

/// <summary>
/// One directional light of the track's lighting: where it shines, its colour and its specular strength
/// (0 for a light that only lights diffusely).
/// </summary>
[Serializable]
public class InterpolatedSplineLight
{
    public Vector3 Dir = Vector3.down;
    public Color Color = Color.white;
    public float Specular;
}
