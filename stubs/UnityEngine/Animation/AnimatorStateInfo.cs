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

        public int fullPathHash { get { return m_fullPathHash; } }
        public int shortNameHash { get { return m_shortNameHash; } }
        public int nameHash { get { return m_fullPathHash; } }
        public float normalizedTime { get { return m_normalizedTime; } }
        public float length { get { return m_length; } }
        public float speed { get { return m_speed; } }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_fullPathHash || hash == m_shortNameHash;
        }
    }
}
