// Stand-in for UnityEngine.MeshCollider (Unity engine, not rebuilt): holds its mesh.
// Meshes are not rebuilt, so Physics' queries do not test it.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        [SerializeField] Mesh m_sharedMesh;

        internal override bool Queryable { get { return false; } }
    }
}
