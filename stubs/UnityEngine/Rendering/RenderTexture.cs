// Stand-in for UnityEngine.RenderTexture (Unity engine, not rebuilt): holds its size. Nothing draws into
// it, so its pixels are blank (Texture2D.ReadPixels copies them as such).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) { SetSize(width, height); }

        public bool Create() { return width > 0 && height > 0; }
    }
}
