// Stand-in for UnityEngine.RenderTexture and RenderTextureFormat (Unity engine, not rebuilt): holds its
// size, depth and format, whether it is created, and the pool of temporary ones. Nothing draws into it,
// so its pixels are blank (Texture2D.ReadPixels copies them as such).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7
    }

    public class RenderTexture : Texture
    {
        bool m_created;

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        public bool Create()
        {
            m_created = width > 0 && height > 0;
            return m_created;
        }
    }
}
