// Stand-in for UnityEngine.TextAnchor and FontStyle (Unity engine, not rebuilt): text placement, shared
// by uGUI's Text and IMGUI's GUIStyle.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }
}
