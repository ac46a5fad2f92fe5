// Stand-in for UnityEngine.CapsuleCollider (Unity engine, not rebuilt): a capsule of its centre,
// radius, height and axis in its transform's frame, hit by Physics' ray and overlap queries.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        [SerializeField] Vector3 m_center = Vector3.zero;
        [SerializeField] float m_radius = 0.5f;
        [SerializeField] float m_height = 2f;
        [SerializeField] int m_direction = 1;

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public float radius { get { return m_radius; } set { m_radius = value; } }
        public float height { get { return m_height; } set { m_height = value; } }
        public int direction { get { return m_direction; } set { m_direction = value; } }

        // The segment between the centres of the two caps, and the radius, in world space.
        void Shape(out Vector3 a, out Vector3 b, out float radius)
        {
            Vector3 scale = transform.lossyScale;
            int axis = Mathf.Clamp(m_direction, 0, 2);
            float along = Mathf.Abs(PhysicsGeometry.Component(scale, axis));
            float across = axis == 0 ? MaxAbs(scale.y, scale.z) : axis == 1 ? MaxAbs(scale.x, scale.z) : MaxAbs(scale.x, scale.y);
            radius = Mathf.Abs(m_radius) * across;
            float halfSegment = Mathf.Max(0f, Mathf.Abs(m_height) * along * 0.5f - radius);
            Vector3 localAxis = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            Vector3 centre = transform.TransformPoint(m_center);
            Vector3 worldAxis = transform.rotation * localAxis;
            a = centre - worldAxis * halfSegment;
            b = centre + worldAxis * halfSegment;
        }

        internal override Bounds WorldBounds()
        {
            Vector3 a, b;
            float radius;
            Shape(out a, out b, out radius);
            Bounds bounds = new Bounds(a, Vector3.one * (radius * 2f));
            bounds.Encapsulate(new Bounds(b, Vector3.one * (radius * 2f)));
            return bounds;
        }

        internal override bool RayTest(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 a, b;
            float radius;
            Shape(out a, out b, out radius);
            return PhysicsGeometry.RayCapsule(origin, direction, maxDistance, a, b, radius, out distance, out normal);
        }

        internal override bool OverlapsSphere(Vector3 sphereCentre, float sphereRadius)
        {
            Vector3 a, b;
            float radius;
            Shape(out a, out b, out radius);
            return (sphereCentre - PhysicsGeometry.ClosestOnSegment(sphereCentre, a, b)).sqrMagnitude <= (radius + sphereRadius) * (radius + sphereRadius);
        }

        internal override bool OverlapsBox(Vector3 boxCentre, Vector3 halfExtents, Quaternion orientation)
        {
            Vector3 a, b;
            float radius;
            Shape(out a, out b, out radius);
            return PhysicsGeometry.SqrDistanceSegmentToBox(a, b, boxCentre, orientation, halfExtents) <= radius * radius;
        }
    }
}
