// Stand-in for UnityEngine.Collider (Unity engine, not rebuilt): its enabled and trigger flags, the
// material, the attached Rigidbody and the world bounds; each shape answers Physics' queries.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_enabled = true;
        [SerializeField] bool m_isTrigger;
        [SerializeField] PhysicMaterial m_material;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }

        public Rigidbody attachedRigidbody { get { return m_gameObject.GetComponentInParent<Rigidbody>(true); } }

        public PhysicMaterial sharedMaterial { get { return m_material; } set { m_material = value; } }

        // Whether Physics' ray and overlap queries see this shape.
        internal virtual bool Queryable { get { return true; } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        internal virtual bool RayTest(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        internal virtual bool OverlapsSphere(Vector3 centre, float radius) { return false; }

        internal virtual bool OverlapsBox(Vector3 centre, Vector3 halfExtents, Quaternion orientation) { return false; }
    }
}
