// Stand-in for UnityEngine.Rigidbody (Unity engine, not rebuilt): holds its mass, drag, flags and
// velocities; forces and torques change the velocities as their ForceMode says over one fixed step,
// and the physics step (PlayerLoopPhysics) moves and turns the body by them; no collision is solved.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_mass = 1f;
        [SerializeField] float m_drag;
        [SerializeField] float m_angularDrag = 0.05f;
        [SerializeField] bool m_useGravity = true;
        [SerializeField] bool m_isKinematic;
        Vector3 m_velocity;
        Vector3 m_angularVelocity;
        Vector3 m_centerOfMass;
        Vector3 m_inertiaTensor;
        bool m_inertiaTensorSet;

        public float mass { get { return m_mass; } set { m_mass = Mathf.Max(value, 1e-7f); } }
        public float drag { get { return m_drag; } set { m_drag = value; } }
        public float angularDrag { get { return m_angularDrag; } set { m_angularDrag = value; } }
        public bool useGravity { get { return m_useGravity; } set { m_useGravity = value; } }
        public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }
        public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
        public Vector3 angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; } }
        public Vector3 centerOfMass { get { return m_centerOfMass; } set { m_centerOfMass = value; } }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(m_centerOfMass); } }

        // Unless set, the inertia of a solid box around the body's colliders (a sphere's 1 m across when it has none).
        public Vector3 inertiaTensor
        {
            get
            {
                if (m_inertiaTensorSet)
                {
                    return m_inertiaTensor;
                }
                Bounds? around = null;
                foreach (Collider c in m_gameObject.GetComponentsInChildren<Collider>())
                {
                    if (c.enabled && c.Queryable && !c.isTrigger && c.attachedRigidbody == this)
                    {
                        Bounds b = c.WorldBounds();
                        if (around.HasValue)
                        {
                            b.Encapsulate(around.Value);
                        }
                        around = b;
                    }
                }
                if (!around.HasValue)
                {
                    return Vector3.one * (0.1f * m_mass);
                }
                Vector3 s = around.Value.size;
                return new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (m_mass / 12f);
            }
            set
            {
                m_inertiaTensor = value;
                m_inertiaTensorSet = true;
            }
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return m_velocity + Vector3.Cross(m_angularVelocity, worldPoint - worldCenterOfMass);
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!m_isKinematic)
            {
                m_velocity += Change(force, mode, m_mass);
            }
        }

        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (m_isKinematic)
            {
                return;
            }
            // Torque divided by the inertia about each of the body's own axes, then back to world space.
            Quaternion frame = transform.rotation;
            Vector3 local = Quaternion.Inverse(frame) * torque;
            Vector3 inertia = inertiaTensor;
            bool perMass = mode == ForceMode.Force || mode == ForceMode.Impulse;
            Vector3 accel = perMass ? new Vector3(Divide(local.x, inertia.x), Divide(local.y, inertia.y), Divide(local.z, inertia.z)) : local;
            float step = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
            m_angularVelocity += frame * accel * step;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        static Vector3 Change(Vector3 amount, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return amount / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse: return amount / mass;
                default: return amount;
            }
        }

        static float Divide(float a, float b) { return b > 0f ? a / b : 0f; }
    }
}
