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
        SceneManager.AddToBuild("Assets/Scenes/TestRace.unity", TestRaceScene);
        SceneManager.AddToBuild("Assets/Tracks/Track1.unity", Track1);
    }

    // The first scene: the boot loader, which loads the Frontend once the install's expansion file is there.
    // A development build's tools are there from the start; the game's own start (Game) does not create
    // them, so the boot scene does: the debug panel and overlay, and the frame counters that a development
    // scene holds, kept across scene loads (the IMGUI FPS counter, and UiFps with its TextFloats on an
    // overlay canvas).
    static void Boot()
    {
        new GameObject("ZalnoviaOBBDownloader").AddComponent<ZalnoviaOBBDownloader>().m_startSceneName = "Frontend";
        DebugPanel.Create();
        DebuggableClassRenderer.Create();
        DebugOverlay.Create();
        GameObject counters = new GameObject("FrameCounters", typeof(RectTransform), typeof(HutchFPSCounter));
        Object.DontDestroyOnLoad(counters);
        ((RectTransform)counters.transform).AddOverlayCanvas();
        counters.AddUiChild("UiFps").AddComponent<UiFps>();
    }

    // The Frontend: its event system, the main camera with the screen cameras, the world map (its prefab:
    // the map camera and the race locators of each tier), the hub (its prefab: the floor that the hero cars
    // stand on, the hub camera's place and aim from a car), the car image capture with its cameras (its
    // settings are the CarImageCapture prefab's), and the garage's start as TestRace starts the test race:
    // the game is created when it is not there yet (Game.Create initialises it at once; it keeps its screen
    // manager across scene loads), then the garage screen opens.
    static void Frontend()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("ScreenCameras").AddComponent<ScreenCameras>();
        Object.Instantiate(Resources.Load<GameObject>("WorldMap")).name = "WorldMap";
        Object.Instantiate(Resources.Load<GameObject>("Hub")).name = "Hub";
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

    // The test race scene: its event system and TestRace, which creates the game when it is not there yet
    // and opens the test race screen.
    static void TestRaceScene()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("TestRace").AddComponent<TestRace>();
    }

    // A race track (a race event's TrackScene; the test race lists the scenes under Assets/Tracks/): the race
    // cameras with the main camera and, on it, the development build's frame timer report and GPU profiler
    // (their Create attaches them to the main camera, once), the event system, the road's floor, the race controller on the track's
    // spline through its control points, and the gates across the road: the tutorial's prompts and the finish.
    static void Track1()
    {
        GameObject cameras = Object.Instantiate(Resources.Load<GameObject>("Tracks/RaceCameras"));
        cameras.GetComponentInChildren<Camera>().tag = "MainCamera";
        FrameTimerReport.Create();
        GpuProfiler.Create();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        BoxCollider floor = new GameObject("Floor").AddComponent<BoxCollider>();
        floor.center = new Vector3(0f, -0.5f, 0f);
        floor.size = new Vector3(2000f, 1f, 2000f);
        CurvySpline spline = new GameObject("Spline").AddComponent<CurvySpline>();
        foreach (Vector3 point in new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 80f), new Vector3(-30f, 0f, 150f), new Vector3(0f, 0f, 220f), new Vector3(80f, 0f, 245f), new Vector3(160f, 0f, 245f) })
        {
            GameObject controlPoint = new GameObject("ControlPoint");
            controlPoint.transform.SetParent(spline.transform, false);
            controlPoint.transform.position = point;
            controlPoint.AddComponent<CurvySplineSegment>();
        }
        spline.RefreshImmediately();
        new GameObject("RaceController").AddComponent<RaceController>().Spline = spline;
        Gate(spline, "TutorialTurnLeft", 60f);
        Gate(spline, "TutorialTurnRight", 140f);
        Gate(spline, "TutorialUseBoost", 220f);
        Gate(spline, "Finish", spline.Length - 5f);
    }

    // A trigger of that tag across the road, at that distance along the track.
    static void Gate(CurvySpline spline, string tag, float distance)
    {
        float tf = spline.DistanceToTF(distance);
        GameObject gate = new GameObject(tag) { tag = tag };
        gate.transform.position = spline.InterpolateFast(tf);
        gate.transform.rotation = spline.GetOrientationFast(tf);
        BoxCollider box = gate.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(100f, 20f, 4f);
    }
}
