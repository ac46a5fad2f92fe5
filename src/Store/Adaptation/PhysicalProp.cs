using UnityEngine;

/// <summary>
/// A loose prop on a track that the cars can knock about; a restart puts it back where it stood.
/// </summary>
public class PhysicalProp : MonoBehaviour
{
    private Vector3 m_startPosition;
    private Quaternion m_startRotation;

    private void Awake()
    {
        m_startPosition = transform.position;
        m_startRotation = transform.rotation;
    }

    public void ResetPos()
    {
        transform.position = m_startPosition;
        transform.rotation = m_startRotation;
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }
    }
}
