// Stand-in for UnityEngine.RenderSettings (Unity engine, not rebuilt): the scene's lighting settings, held.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
    }
}
