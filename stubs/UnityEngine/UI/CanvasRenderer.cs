// Stand-in for UnityEngine.CanvasRenderer (Unity engine, not rebuilt): rendering is not rebuilt; it
// holds the colour, the cull flag and the mesh that Graphic gives it.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        Color m_color = Color.white;
        Mesh m_mesh;

        public bool cull { get; set; }

        public Color GetColor() { return m_color; }
        public void SetColor(Color color) { m_color = color; }

        public Mesh GetMesh() { return m_mesh; }
        public void SetMesh(Mesh mesh) { m_mesh = mesh; }
    }
}
