// Stand-in for UnityEngine.UI.CanvasUpdateRegistry (Unity engine, not rebuilt): the stand-in never
// rebuilds layout or graphics for drawing, so no rebuild is ever under way.
namespace UnityEngine.UI
{
    public class CanvasUpdateRegistry
    {
        protected CanvasUpdateRegistry() { }

        public static bool IsRebuildingLayout() { return false; }
        public static bool IsRebuildingGraphics() { return false; }
    }
}
