// Stand-in for UnityEngine.Texture3D and Cubemap (Unity engine, not rebuilt): volume and cube textures
// hold their size and format; their texels are not kept.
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

    public sealed class Cubemap : Texture
    {
        [SerializeField] TextureFormat m_format;

        public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
        {
            SetSize(width, width);
            m_format = textureFormat;
        }

        public TextureFormat format { get { return m_format; } }
    }
}
