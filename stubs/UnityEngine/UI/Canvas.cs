// Stand-in for UnityEngine.Canvas (Unity engine, not rebuilt): holds its values; a root canvas's
// RectTransform is the size of the screen.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
