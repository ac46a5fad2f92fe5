// Stand-in for UnityEngine.Plane (Unity engine, not rebuilt): the members the game calls, with the real maths.
using System;

namespace UnityEngine
{
    // The plane holds the points p with Dot(normal, p) + distance == 0.
    [Serializable]
    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;

        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }

        public override string ToString() { return "(normal:" + m_Normal + ", distance:" + m_Distance.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + ")"; }
    }
}
