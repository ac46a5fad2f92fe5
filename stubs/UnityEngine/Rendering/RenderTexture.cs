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
        static readonly List<RenderTexture> s_freeTemporaries = new List<RenderTexture>();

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

        public void Release() { m_created = false; }

        public bool IsCreated() { return m_created; }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }

        // Hands back a released temporary of the same description when there is one.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            for (int i = 0; i < s_freeTemporaries.Count; i++)
            {
                RenderTexture rt = s_freeTemporaries[i];
                if (rt && rt.width == width && rt.height == height && rt.depth == depthBuffer && rt.format == format)
                {
                    s_freeTemporaries.RemoveAt(i);
                    return rt;
                }
            }
            RenderTexture created = new RenderTexture(width, height, depthBuffer, format);
            created.Create();
            return created;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !s_freeTemporaries.Contains(temp))
            {
                s_freeTemporaries.Add(temp);
            }
        }
    }
}
