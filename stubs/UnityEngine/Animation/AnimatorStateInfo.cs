// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine, not rebuilt): how far through its state an
// Animator is.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal float m_normalizedTime;

        public float normalizedTime { get { return m_normalizedTime; } }
    }
}
