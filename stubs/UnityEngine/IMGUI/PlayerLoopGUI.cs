// The IMGUI hooks of the Unity engine stand-in's frame driver: each frame's single OnGUI pass runs with
// the current event (a queued click, else a Repaint) and its drawn items become the frame's record.
namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        static partial void BeginGUI() { GUIState.BeginFrame(); }

        static partial void EndGUI() { GUIState.EndFrame(); }
    }
}
