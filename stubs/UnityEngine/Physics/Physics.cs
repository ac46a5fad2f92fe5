// Stand-in for UnityEngine.Physics and RaycastHit (Unity engine, not rebuilt): bodies move in the
// physics step (PlayerLoopPhysics); the queries test the enabled box colliders placed in the scene,
// honouring the layer mask and triggers, and report what they really hit (nothing where nothing was
// placed).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct RaycastHit
    {
        internal Collider m_collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_collider; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        #region Raycast

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
        }

        // The closest hit along the ray; colliders of the body 'ignore' (a wheel's own car) are passed by.
        internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction triggers, Rigidbody ignore, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float length = direction.magnitude;
            if (length < 1e-9f || maxDistance < 0f)
            {
                return false;
            }
            direction /= length;
            bool found = false;
            foreach (Collider c in Candidates(layerMask, triggers))
            {
                float distance;
                Vector3 normal;
                if (ignore != null && c.attachedRigidbody == ignore)
                {
                    continue;
                }
                if (c.RayTest(origin, direction, maxDistance, out distance, out normal) && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { m_collider = c, point = origin + direction * distance, normal = normal, distance = distance };
                }
            }
            return found;
        }

        #endregion

        #region Overlap

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int count = 0;
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                if (count < results.Length && c.OverlapsSphere(position, radius))
                {
                    results[count++] = c;
                }
            }
            return count;
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int count = 0;
            foreach (Collider c in Candidates(mask, queryTriggerInteraction))
            {
                if (count < results.Length && c.OverlapsBox(center, halfExtents, orientation))
                {
                    results[count++] = c;
                }
            }
            return count;
        }

        #endregion

        // The enabled colliders on active objects in the layers of the mask.
        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction triggers)
        {
            bool hitTriggers = triggers == QueryTriggerInteraction.Collide || (triggers == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            List<Component> colliders = PlayerLoop.ComponentsOfType(typeof(Collider));
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider c = (Collider)colliders[i];
                if (c && c.enabled && c.gameObject.activeInHierarchy && c.Queryable && (hitTriggers || !c.isTrigger) && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    yield return c;
                }
            }
        }
    }
}
