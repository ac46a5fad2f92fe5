// Stand-in for UnityEngine.UI.CanvasUpdateRegistry (Unity engine, not rebuilt): the stand-in never
// rebuilds layout; graphics are rebuilt in the UI part of the frame (PlayerLoop).
namespace UnityEngine.UI
{
    public class CanvasUpdateRegistry
    {
        internal static bool s_rebuildingGraphics;

        protected CanvasUpdateRegistry() { }

        public static bool IsRebuildingLayout() { return false; }
        public static bool IsRebuildingGraphics() { return s_rebuildingGraphics; }
    }
}
