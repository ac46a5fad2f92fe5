// Stand-in for UnityEngine.BoxCollider (Unity engine, not rebuilt): a box of its centre and size in
// its transform's frame, hit by Physics' ray and overlap queries.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_center = Vector3.zero;
        [SerializeField] Vector3 m_size = Vector3.one;

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public Vector3 size { get { return m_size; } set { m_size = value; } }

        void Shape(out Vector3 centre, out Quaternion rotation, out Vector3 half)
        {
            centre = transform.TransformPoint(m_center);
            rotation = transform.rotation;
            half = PhysicsGeometry.Abs(Vector3.Scale(m_size, transform.lossyScale)) * 0.5f;
        }

        internal override Bounds WorldBounds()
        {
            Vector3 centre, half;
            Quaternion rotation;
            Shape(out centre, out rotation, out half);
            return PhysicsGeometry.BoxBounds(centre, rotation, half);
        }

        internal override bool RayTest(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 centre, half;
            Quaternion rotation;
            Shape(out centre, out rotation, out half);
            return PhysicsGeometry.RayBox(origin, direction, maxDistance, centre, rotation, half, out distance, out normal);
        }

        internal override bool OverlapsSphere(Vector3 sphereCentre, float radius)
        {
            Vector3 centre, half;
            Quaternion rotation;
            Shape(out centre, out rotation, out half);
            return PhysicsGeometry.SqrDistanceToBox(sphereCentre, centre, rotation, half) <= radius * radius;
        }

        internal override bool OverlapsBox(Vector3 boxCentre, Vector3 halfExtents, Quaternion orientation)
        {
            Vector3 centre, half;
            Quaternion rotation;
            Shape(out centre, out rotation, out half);
            return PhysicsGeometry.BoxesOverlap(centre, rotation, half, boxCentre, orientation, halfExtents);
        }
    }
}
