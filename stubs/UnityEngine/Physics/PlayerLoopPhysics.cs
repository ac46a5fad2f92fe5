// The physics part of the stand-in's fixed step (Unity engine, not rebuilt): after the scripts' FixedUpdate,
// each non-kinematic Rigidbody takes the forces of its grounded WheelColliders, gravity and drag, then moves
// by its velocity and turns by its angular velocity (a plain integration: no collision is solved). A body's
// collider that comes to overlap a trigger sends OnTriggerEnter to both objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        static readonly HashSet<KeyValuePair<Collider, Collider>> s_triggerContacts = new HashSet<KeyValuePair<Collider, Collider>>();

        static partial void StepPhysics()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> triggers = new List<Collider>();
            foreach (Collider c in ComponentsOfType(typeof(Collider)))
            {
                if (c.enabled && c.isTrigger && c.Queryable && c.gameObject.activeInHierarchy)
                {
                    triggers.Add(c);
                }
            }
            HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Rigidbody body in ComponentsOfType(typeof(Rigidbody)))
            {
                if (!body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!body.isKinematic)
                {
                    WheelCollider[] wheels = body.GetComponentsInChildren<WheelCollider>();
                    foreach (WheelCollider wheel in wheels)
                    {
                        wheel.ApplyForces(body, body.mass / wheels.Length);
                    }
                    if (body.useGravity)
                    {
                        body.AddForce(Physics.gravity, ForceMode.Acceleration);
                    }
                    body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
                    body.angularVelocity *= Mathf.Clamp01(1f - body.angularDrag * dt);
                    body.transform.position += body.velocity * dt;
                    Vector3 spin = body.angularVelocity * (dt * Mathf.Rad2Deg);
                    body.transform.rotation = Quaternion.AngleAxis(spin.magnitude, spin.normalized) * body.transform.rotation;
                }
                foreach (Collider c in body.GetComponentsInChildren<Collider>())
                {
                    if (!c.enabled || c.isTrigger || !c.Queryable || c.attachedRigidbody != body)
                    {
                        continue;
                    }
                    Bounds b = c.WorldBounds();
                    foreach (Collider trigger in triggers)
                    {
                        KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(trigger, c);
                        if (trigger.attachedRigidbody != body && trigger.OverlapsBox(b.center, b.extents, Quaternion.identity) && touching.Add(pair) && !s_triggerContacts.Contains(pair))
                        {
                            body.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
                            trigger.gameObject.SendMessage("OnTriggerEnter", c, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
            s_triggerContacts.Clear();
            s_triggerContacts.UnionWith(touching);
        }
    }
}
