// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine, not rebuilt): the state an Animator is in
// and how far through it it is.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_fullPathHash;
        internal int m_shortNameHash;
        internal float m_normalizedTime;
        internal float m_length;
        internal float m_speed;

        public float normalizedTime { get { return m_normalizedTime; } }
    }
}
