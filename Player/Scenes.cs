// The host's part of the scenes: Unity scenes are not written as files, so this table says which
// root objects each scene that the code loads holds, in build order.
using UnityEngine.SceneManagement;

public static class Scenes
{
    public static void AddToBuild()
    {
        SceneManager.AddToBuild("Assets/Scenes/Boot.unity", Boot);
        SceneManager.AddToBuild("Assets/Scenes/Frontend.unity", null);
    }

    // The first scene: the boot loader, once it is in the build. A development build's tools start with
    // the game; the game's own start (Game.Create) is not in the build yet, so the boot scene creates them.
    static void Boot()
    {
        DebugPanel.Create();
        DebuggableClassRenderer.Create();
        DebugOverlay.Create();
    }
}
