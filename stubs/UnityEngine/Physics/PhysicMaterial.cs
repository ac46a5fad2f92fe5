// Stand-in for UnityEngine.PhysicMaterial (Unity engine, not rebuilt): holds its friction and bounce.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }

        public PhysicMaterial(string name) { this.name = name; }
    }
}
