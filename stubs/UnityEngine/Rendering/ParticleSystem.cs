// Stand-in for UnityEngine.ParticleSystem (Unity engine, not rebuilt): particles are not simulated; the
// system holds its module settings. Modules are views onto their system, as in Unity: setting a value on
// a copy of the module sets it on the system.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] MinMaxCurve m_rateOverTime = new MinMaxCurve(10f);

        public EmissionModule emission { get { return new EmissionModule(this); } }

        // Removes the particles alive; none ever are.
        public void Clear() { }

        [System.Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] float m_constantMax;

            public MinMaxCurve(float constant) { m_constantMax = constant; }

            public float constantMax { get { return m_constantMax; } set { m_constantMax = value; } }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_system;

            internal EmissionModule(ParticleSystem system) { m_system = system; }

            public MinMaxCurve rateOverTime { get { return m_system.m_rateOverTime; } set { m_system.m_rateOverTime = value; } }
        }
    }
}
