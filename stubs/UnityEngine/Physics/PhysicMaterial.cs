// Stand-in for UnityEngine.PhysicMaterial (Unity engine, not rebuilt): holds its friction and bounce.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        [SerializeField] float m_dynamicFriction = 0.6f;
        [SerializeField] float m_staticFriction = 0.6f;
        [SerializeField] float m_bounciness;

        public PhysicMaterial() { }

        public PhysicMaterial(string name) { this.name = name; }

        public float dynamicFriction { get { return m_dynamicFriction; } set { m_dynamicFriction = value; } }
        public float staticFriction { get { return m_staticFriction; } set { m_staticFriction = value; } }
        public float bounciness { get { return m_bounciness; } set { m_bounciness = value; } }
    }
}
