// Stand-in for UnityEngine.PhysicMaterial (Unity engine, not rebuilt): a named material; nothing is
// simulated with it or reads its friction and bounce, so it holds none.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }

        public PhysicMaterial(string name) { this.name = name; }
    }
}
