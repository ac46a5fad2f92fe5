// Marker for the UnityEngine.Assertions namespace (Unity engine, not rebuilt): files import it and use
// nothing from it.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
