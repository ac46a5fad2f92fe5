// Stand-in for UnityEngine.SphereCollider (Unity engine, not rebuilt): a sphere of its centre and
// radius in its transform's frame, hit by Physics' ray and overlap queries.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_center = Vector3.zero;
        [SerializeField] float m_radius = 0.5f;

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public float radius { get { return m_radius; } set { m_radius = value; } }

        // Unity scales the radius by the largest axis of the transform's scale.
        void Shape(out Vector3 centre, out float radius)
        {
            Vector3 scale = transform.lossyScale;
            centre = transform.TransformPoint(m_center);
            radius = Mathf.Abs(m_radius) * MaxAbs(MaxAbs(scale.x, scale.y), scale.z);
        }

        internal override Bounds WorldBounds()
        {
            Vector3 centre;
            float radius;
            Shape(out centre, out radius);
            return new Bounds(centre, Vector3.one * (radius * 2f));
        }

        internal override bool RayTest(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 centre;
            float radius;
            Shape(out centre, out radius);
            return PhysicsGeometry.RaySphere(origin, direction, maxDistance, centre, radius, out distance, out normal);
        }

        internal override bool OverlapsSphere(Vector3 sphereCentre, float sphereRadius)
        {
            Vector3 centre;
            float radius;
            Shape(out centre, out radius);
            return (sphereCentre - centre).sqrMagnitude <= (radius + sphereRadius) * (radius + sphereRadius);
        }

        internal override bool OverlapsBox(Vector3 boxCentre, Vector3 halfExtents, Quaternion orientation)
        {
            Vector3 centre;
            float radius;
            Shape(out centre, out radius);
            return PhysicsGeometry.SqrDistanceToBox(centre, boxCentre, orientation, halfExtents) <= radius * radius;
        }
    }
}
