// Stand-in for UnityEngine.Gizmos (Unity engine, not rebuilt): gizmos are an editor view; the colour and
// matrix are held and the shapes draw nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
