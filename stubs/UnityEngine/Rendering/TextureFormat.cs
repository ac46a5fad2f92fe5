// Stand-in for UnityEngine.TextureFormat (Unity engine, not rebuilt): the formats the game names, with
// Unity's values; a Texture2D keeps the precision and channels of its format.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RHalf = 15,
        RGHalf = 16,
        RGBAHalf = 17,
        RFloat = 18,
        RGFloat = 19,
        RGBAFloat = 20
    }
}
