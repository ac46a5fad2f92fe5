// Stand-in for UnityEngine.Texture, FilterMode and TextureWrapMode (Unity engine, not rebuilt): the base
// of the textures; it holds its size and sampling settings.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public class Texture : Object
    {
        [SerializeField] int m_width;
        [SerializeField] int m_height;
        [SerializeField] FilterMode m_filterMode = FilterMode.Bilinear;
        [SerializeField] TextureWrapMode m_wrapMode = TextureWrapMode.Repeat;
        [SerializeField] int m_anisoLevel = 1;

        protected Texture() { }

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
        public virtual int mipmapCount { get { return 1; } }
        public FilterMode filterMode { get { return m_filterMode; } set { m_filterMode = value; } }
        public TextureWrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }
        public int anisoLevel { get { return m_anisoLevel; } set { m_anisoLevel = value; } }

        internal void SetSize(int width, int height)
        {
            m_width = width;
            m_height = height;
        }
    }
}
