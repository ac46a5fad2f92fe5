// Stand-in for UnityEngine.Collision (Unity engine, not rebuilt): what a collision message carries;
// nothing is simulated, so the stand-in itself never sends one.
namespace UnityEngine
{
    public class Collision
    {
        public Collider collider { get; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return transform != null ? transform.gameObject : null; } }
    }
}
