// Stand-in for UnityEngine.Texture (Unity engine, not rebuilt): rendering is not rebuilt; it holds its values.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
