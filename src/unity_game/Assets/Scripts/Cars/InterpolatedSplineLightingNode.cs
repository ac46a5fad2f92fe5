using System;
using UnityEngine;

/// <summary>
/// The lighting at a place on the track: an ambient colour and three directional lights.
/// </summary>
[Serializable]
public class InterpolatedSplineLightingNode
{
    public Color AmbientColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    public InterpolatedSplineLight Light1 = new InterpolatedSplineLight();
    public InterpolatedSplineLight Light2 = new InterpolatedSplineLight();
    public InterpolatedSplineLight Light3 = new InterpolatedSplineLight();
}
