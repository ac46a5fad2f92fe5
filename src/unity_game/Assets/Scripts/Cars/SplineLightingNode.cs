using UnityEngine;

/// <summary>
/// The lighting set up in a scene for the cars in it.
/// </summary>
public class SplineLightingNode : MonoBehaviour
{
    [SerializeField] private InterpolatedSplineLightingNode m_lighting = new InterpolatedSplineLightingNode();

    public InterpolatedSplineLightingNode Lighting { get { return m_lighting; } }
}
