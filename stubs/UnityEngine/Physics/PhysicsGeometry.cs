// Part of the stand-in for Unity's physics (Unity engine, not rebuilt): the ray and overlap tests of
// boxes that Physics' queries and the colliders answer from.
using System;

namespace UnityEngine
{
    internal static class PhysicsGeometry
    {
        const float k_parallel = 1e-8f;

        public static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        public static float Component(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        // The world axis-aligned box around an oriented box.
        public static Bounds BoxBounds(Vector3 centre, Quaternion rotation, Vector3 half)
        {
            Vector3 extents = Abs(rotation * Vector3.right) * half.x + Abs(rotation * Vector3.up) * half.y + Abs(rotation * Vector3.forward) * half.z;
            return new Bounds(centre, extents * 2f);
        }

        // Slab test in the box's own frame; a ray starting inside the box does not hit it, as in Unity.
        public static bool RayBox(Vector3 origin, Vector3 direction, float maxDistance, Vector3 centre, Quaternion rotation, Vector3 half, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Quaternion inverse = Quaternion.Inverse(rotation);
            Vector3 o = inverse * (origin - centre);
            Vector3 d = inverse * direction;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = Component(o, axis), da = Component(d, axis), h = Component(half, axis);
                if (Math.Abs(da) < k_parallel)
                {
                    if (oa < -h || oa > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - oa) / da, t2 = (h - oa) / da;
                float sign = -1f;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                    sign = 1f;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = axis;
                    enterSign = sign;
                }
                exit = Math.Min(exit, t2);
                if (enter > exit)
                {
                    return false;
                }
            }
            if (enterAxis < 0 || enter < 0f || enter > maxDistance)
            {
                return false;
            }
            distance = enter;
            Vector3 local = enterAxis == 0 ? Vector3.right : enterAxis == 1 ? Vector3.up : Vector3.forward;
            normal = rotation * (local * enterSign);
            return true;
        }

        public static float SqrDistanceToBox(Vector3 p, Vector3 centre, Quaternion rotation, Vector3 half)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - centre);
            Vector3 closest = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            return (local - closest).sqrMagnitude;
        }

        // Separating axis test of two oriented boxes: the 3 + 3 face axes and the 9 edge cross products.
        public static bool BoxesOverlap(Vector3 centreA, Quaternion rotationA, Vector3 halfA, Vector3 centreB, Quaternion rotationB, Vector3 halfB)
        {
            Vector3[] axesA = { rotationA * Vector3.right, rotationA * Vector3.up, rotationA * Vector3.forward };
            Vector3[] axesB = { rotationB * Vector3.right, rotationB * Vector3.up, rotationB * Vector3.forward };
            Vector3 between = centreB - centreA;
            for (int i = 0; i < 15; i++)
            {
                Vector3 axis = i < 3 ? axesA[i] : i < 6 ? axesB[i - 3] : Vector3.Cross(axesA[(i - 6) / 3], axesB[(i - 6) % 3]);
                if (axis.sqrMagnitude < 1e-6f)
                {
                    continue;
                }
                float reachA = 0f, reachB = 0f;
                for (int k = 0; k < 3; k++)
                {
                    reachA += Component(halfA, k) * Math.Abs(Vector3.Dot(axesA[k], axis));
                    reachB += Component(halfB, k) * Math.Abs(Vector3.Dot(axesB[k], axis));
                }
                if (Math.Abs(Vector3.Dot(between, axis)) > reachA + reachB)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
