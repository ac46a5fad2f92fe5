// Stand-in for UnityEngine.CanvasRenderer (Unity engine, not rebuilt): rendering is not rebuilt; it
// holds the colour and the cull flag that Graphic gives it.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        Color m_color = Color.white;

        public bool cull { get; set; }

        public Color GetColor() { return m_color; }
        public void SetColor(Color color) { m_color = color; }
    }
}
