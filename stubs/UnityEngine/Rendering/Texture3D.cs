// Stand-in for UnityEngine.Texture3D (Unity engine, not rebuilt): a volume texture holds its size and
// format; its texels are not kept.
namespace UnityEngine
{
    public sealed class Texture3D : Texture
    {
        [SerializeField] int m_depth;
        [SerializeField] TextureFormat m_format;

        public Texture3D(int width, int height, int depth, TextureFormat format, bool mipChain)
        {
            SetSize(width, height);
            m_depth = depth;
            m_format = format;
        }

        public int depth { get { return m_depth; } }
        public TextureFormat format { get { return m_format; } }
    }
}
