// The host's part of the scenes: Unity scenes are not written as files, so this table says which
// root objects each scene that the code loads holds, in build order.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public static void AddToBuild()
    {
        SceneManager.AddToBuild("Assets/Scenes/Boot.unity", Boot);
        SceneManager.AddToBuild("Assets/Scenes/Frontend.unity", Frontend);
        SceneManager.AddToBuild("Assets/Scenes/Dev/CarImageCameraOverrideEditor.unity", CarImageCameraOverrideEditor);
        // The race events' track (RaceEvent.TrackScene); the race's root objects are not listed yet.
        SceneManager.AddToBuild("Assets/Scenes/Track1.unity", null);
    }

    // The first scene: the boot loader, which loads the Frontend once the install's expansion file is there.
    // A development build's tools are there from the start; the game's own start (Game) does not create
    // them, so the boot scene does.
    static void Boot()
    {
        new GameObject("ZalnoviaOBBDownloader").AddComponent<ZalnoviaOBBDownloader>().m_startSceneName = "Frontend";
        DebugPanel.Create();
        DebuggableClassRenderer.Create();
        DebugOverlay.Create();
    }

    // The Frontend: its event system, the main camera with the screen cameras, the world map (its prefab:
    // the map camera and the race locators of each tier), the car image capture with its cameras (its
    // settings are the CarImageCapture prefab's), and the garage's start as TestRace starts the test race:
    // the game is created when it is not there yet (Game.Create initialises it at once; it keeps its screen
    // manager across scene loads), then the garage screen opens.
    static void Frontend()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("ScreenCameras").AddComponent<ScreenCameras>();
        Object.Instantiate(Resources.Load<GameObject>("WorldMap")).name = "WorldMap";
        Object.Instantiate(Resources.Load<GameObject>("CarImageCapture")).name = "CarImageCapture";
        if (!Game.Exists)
        {
            Game.Create();
        }
        EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, ScreenNames.CarScreen);
    }

    // The car image capture tool's development scene: the tool with its cameras, car node and buttons (its
    // prefab settings), under an event system. The Player opens it when it is named at the start.
    static void CarImageCameraOverrideEditor()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Object.Instantiate(Resources.Load<GameObject>("Tools/CarImageCameraOverrideEditor")).name = "CarImageCameraOverrideEditor";
    }
}
