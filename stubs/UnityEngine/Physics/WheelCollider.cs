// Stand-in for UnityEngine.WheelCollider, WheelHit, WheelFrictionCurve and JointSpring (Unity engine,
// not rebuilt): holds the wheel's settings and torques; its ground contact is a real ray down from the
// wheel's centre through suspension and radius against the scene's colliders, and its pose, rpm and
// slip (sideways: the angle in radians between the wheel and its way over the ground, from 1 m/s) are
// read from that contact and the car body's velocity; the physics step applies its forces.
using System;

namespace UnityEngine
{
    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip { get; set; }
        public float extremumValue { get; set; }
        public float asymptoteSlip { get; set; }
        public float asymptoteValue { get; set; }
        public float stiffness { get; set; }
    }

    public struct WheelHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 forwardDir { get; set; }
        public Vector3 sidewaysDir { get; set; }
        public float force { get; set; }
        public float sidewaysSlip { get; set; }
    }

    public class WheelCollider : Collider
    {
        [SerializeField] Vector3 m_center = Vector3.zero;
        [SerializeField] float m_radius = 0.5f;
        [SerializeField] float m_suspensionDistance = 0.3f;
        [SerializeField] JointSpring m_suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
        [SerializeField] WheelFrictionCurve m_forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
        [SerializeField] WheelFrictionCurve m_sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };
        float m_rpm;

        public float radius { get { return m_radius; } set { m_radius = value; } }
        public float suspensionDistance { get { return m_suspensionDistance; } set { m_suspensionDistance = value; } }
        public JointSpring suspensionSpring { get { return m_suspensionSpring; } set { m_suspensionSpring = value; } }
        public WheelFrictionCurve forwardFriction { get { return m_forwardFriction; } set { m_forwardFriction = value; } }
        public WheelFrictionCurve sidewaysFriction { get { return m_sidewaysFriction; } set { m_sidewaysFriction = value; } }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }

        // The wheel rolls with the ground: its rate is the body's speed along the wheel at the contact.
        public float rpm
        {
            get
            {
                WheelHit hit;
                if (GetGroundHit(out hit))
                {
                    Rigidbody body = attachedRigidbody;
                    float speed = body != null ? Vector3.Dot(body.GetPointVelocity(hit.point), hit.forwardDir) : 0f;
                    m_rpm = m_radius > 0f ? speed / (2f * Mathf.PI * m_radius) * 60f : 0f;
                }
                return m_rpm;
            }
        }

        internal override bool Queryable { get { return false; } }

        Vector3 WorldCentre { get { return transform.TransformPoint(m_center); } }

        Vector3 WheelForward { get { return transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward; } }

        bool Contact(out RaycastHit contact)
        {
            contact = new RaycastHit();
            if (!enabled || !m_gameObject.activeInHierarchy)
            {
                return false;
            }
            Rigidbody body = attachedRigidbody;
            return Physics.Cast(WorldCentre, -transform.up, m_suspensionDistance + m_radius, Physics.AllLayers, QueryTriggerInteraction.Ignore, body, out contact);
        }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            RaycastHit contact;
            if (!Contact(out contact))
            {
                return false;
            }
            Vector3 normal = contact.normal;
            Vector3 forward = WheelForward;
            forward = (forward - normal * Vector3.Dot(forward, normal)).normalized;
            Vector3 sideways = Vector3.Cross(normal, forward);
            Rigidbody body = attachedRigidbody;
            Vector3 velocity = body != null ? body.GetPointVelocity(contact.point) : Vector3.zero;
            float compression = Mathf.Clamp(m_suspensionDistance + m_radius - contact.distance, 0f, m_suspensionDistance);
            hit.collider = contact.collider;
            hit.point = contact.point;
            hit.normal = normal;
            hit.forwardDir = forward;
            hit.sidewaysDir = sideways;
            hit.force = m_suspensionSpring.spring * compression;
            hit.sidewaysSlip = Mathf.Atan2(Vector3.Dot(velocity, sideways), Mathf.Max(Mathf.Abs(Vector3.Dot(velocity, forward)), 1f));
            return true;
        }

        // The physics step's forces of a grounded wheel on its body: the suspension's spring and damper
        // along the ground's normal at the contact; level with the body's centre of mass (so that they
        // neither roll nor pitch it), the motor torque over the radius along the wheel (scaled by the
        // forward friction's stiffness) less the brake, which at most stops the wheel's share of the body,
        // and the sideways grip, which stops the share sliding across the wheel up to the friction that
        // the load gives at the wheel's slip.
        internal void ApplyForces(Rigidbody body, float share)
        {
            WheelHit hit;
            if (!GetGroundHit(out hit) || m_radius <= 0f)
            {
                return;
            }
            float dt = Time.fixedDeltaTime;
            float load = Mathf.Max(hit.force - m_suspensionSpring.damper * Vector3.Dot(body.GetPointVelocity(hit.point), hit.normal), 0f);
            body.AddForceAtPosition(hit.normal * load, hit.point);
            Vector3 level = hit.point + hit.normal * Vector3.Dot(body.worldCenterOfMass - hit.point, hit.normal);
            Vector3 velocity = body.GetPointVelocity(level);
            float rolling = Vector3.Dot(velocity, hit.forwardDir);
            float sliding = Vector3.Dot(velocity, hit.sidewaysDir);
            float drive = motorTorque / m_radius * m_forwardFriction.stiffness - Mathf.Sign(rolling) * Mathf.Min(brakeTorque / m_radius, Mathf.Abs(rolling) * share / dt);
            float grip = Mathf.Min(Mathf.Abs(sliding) * share / dt, load * Friction(m_sidewaysFriction, Mathf.Abs(hit.sidewaysSlip)));
            body.AddForceAtPosition(hit.forwardDir * drive - hit.sidewaysDir * (Mathf.Sign(sliding) * grip), level);
        }

        // The friction curve at a slip: rising to its extremum, falling to its asymptote, then flat; times
        // its stiffness.
        static float Friction(WheelFrictionCurve curve, float slip)
        {
            float value = slip < curve.extremumSlip ? curve.extremumValue * slip / curve.extremumSlip
                : Mathf.Lerp(curve.extremumValue, curve.asymptoteValue, (slip - curve.extremumSlip) / (curve.asymptoteSlip - curve.extremumSlip));
            return value * curve.stiffness;
        }

        // The wheel's centre sits a radius above its contact, or hangs at full suspension travel in the air.
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            Vector3 up = transform.up;
            RaycastHit contact;
            float travel = Contact(out contact) ? Mathf.Clamp(contact.distance - m_radius, 0f, m_suspensionDistance) : m_suspensionDistance;
            pos = WorldCentre - up * travel;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }

        internal override Bounds WorldBounds()
        {
            Vector3 pos;
            Quaternion quat;
            GetWorldPose(out pos, out quat);
            return new Bounds(pos, Vector3.one * (m_radius * 2f));
        }
    }
}
