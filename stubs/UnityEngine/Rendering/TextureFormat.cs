// Stand-in for UnityEngine.TextureFormat (Unity engine, not rebuilt).
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }
}
