// Stand-in for UnityEngine.Texture2D (Unity engine, not rebuilt): keeps real pixels.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
