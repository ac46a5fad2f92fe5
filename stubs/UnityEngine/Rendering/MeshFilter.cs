// Stand-in for UnityEngine.MeshFilter (Unity engine, not rebuilt): holds the mesh that its renderer would draw.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_sharedMesh;

        public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; } }
    }
}
