// Stand-in for UnityEngine.MeshCollider (Unity engine, not rebuilt): holds its mesh and convex flag.
// Meshes are not rebuilt, so Physics' queries do not test it.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        [SerializeField] Mesh m_sharedMesh;
        [SerializeField] bool m_convex;

        public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; } }
        public bool convex { get { return m_convex; } set { m_convex = value; } }

        internal override bool Queryable { get { return false; } }
    }
}
