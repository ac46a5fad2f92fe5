// Stand-in for UnityEngine.Sprite (Unity engine, not rebuilt): rendering is not rebuilt; it holds its values.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
