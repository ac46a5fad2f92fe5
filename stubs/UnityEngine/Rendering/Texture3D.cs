// Stand-in for UnityEngine.Texture3D (Unity engine, not rebuilt): a volume texture holds its size; its
// texels are not kept.
namespace UnityEngine
{
    public sealed class Texture3D : Texture
    {
        [SerializeField] int m_depth;

        public int depth { get { return m_depth; } }
    }
}
