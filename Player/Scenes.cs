// The host's part of the scenes: Unity scenes are not written as files, so this table says which
// root objects each scene that the code loads holds, in build order.
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public static void AddToBuild()
    {
        SceneManager.AddToBuild("Assets/Scenes/Boot.unity", Boot);
        SceneManager.AddToBuild("Assets/Scenes/Frontend.unity", Frontend);
    }

    // The first scene: the boot loader, which loads the Frontend once the install's expansion file is there.
    // A development build's tools start with the game; the game's own start (Game.Create) is not in the
    // build yet, so the boot scene creates them.
    static void Boot()
    {
        new GameObject("ZalnoviaOBBDownloader").AddComponent<ZalnoviaOBBDownloader>().m_startSceneName = "Frontend";
        DebugPanel.Create();
        DebuggableClassRenderer.Create();
        DebugOverlay.Create();
    }

    // The Frontend: its event system and the screen manager, which is not kept across scene loads, so it is
    // spawned here, in the first scene that shows UI. Until ScreenManager is built (it waits for
    // TutorialManager and the save) and the Game that opens the garage, the screen manager is its base
    // HutchScreenManager with the ScreenManager prefab's settings, and the Frontend shows the SplashScreen.
    static void Frontend()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        HutchScreenManager screenManager = new GameObject("ScreenManager").AddComponent<HutchScreenManager>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Resources.Folder, "ScreenManager.json")), screenManager);
        EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, ScreenNames.SplashScreen);
    }
}
