// Stand-in for UnityEngine.Graphics (Unity engine, not rebuilt): drawing a mesh draws nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { }
    }
}
