// Stand-in for UnityEngine.Font (Unity engine, not rebuilt): rendering is not rebuilt; it holds its values.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
