using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The phone's finger from the Player: hold, drag and pinch on an object put fingers in Input's touches, which
// the game reads and the event system sends to the objects under them; a held key; the dropdowns' lists.
public class TouchInputTests : GameTest
{
    [Fact]
    public void DraggingOnTheGarageOrbitsTheHubCameraAndPinchingZoomsIt()
    {
        StartPlayer();
        PlayerLoop.RunFrames(30);
        Transform camera = Camera.main.transform;
        Vector3 target = Hub.Get.HubCamera.Target.position;
        Vector3 start = camera.position;
        float distance = Vector3.Distance(start, target);

        Execute("drag CarScreen 300 0");
        Assert.True(Vector3.Distance(start, camera.position) > 0.3f, "not orbited: " + camera.position);
        Assert.Equal(distance, Vector3.Distance(camera.position, target), 2);

        Execute("pinch CarScreen 100 400");
        Assert.InRange(Vector3.Distance(camera.position, target), Hub.Get.HubCamera.ZoomMinTargetDist, distance - 0.1f);
    }

    [Fact]
    public void DraggingOnTheWorldMapPansItsCameraAndPinchingZoomsIt()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);
        Execute("tap Game/ScreenManager/CarScreen/RaceButton");
        PlayerLoop.RunFrames(60);
        Transform camera = Camera.main.transform;
        Vector3 start = camera.position;
        Assert.Equal(WorldMap.Get.WorldMapCamera.ZoomMinTargetDist, start.y / -camera.forward.y, 1);

        Execute("drag WorldMapScreen -400 0");
        Assert.True(camera.position.x > start.x + 1f, "not panned: " + camera.position);
        Execute("pinch WorldMapScreen 400 100");
        Assert.True(camera.position.y > start.y + 5f, "not zoomed out: " + camera.position);
    }

    [Fact]
    public void DraggingTheRideHeightSliderRaisesTheCar()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);
        Execute("tap CustomiseButton");
        Execute("tap BodyTab");
        CarCustomisation customisation = Game.Get.CarCustomisations.GetCustomisation(Current.GetCurrentCar().ID);

        Execute("drag BodyPanel/height_slider 300 0");
        // The game animates a ride height change on the wall clock.
        for (int i = 0; i < 400 && customisation.Variant().FrontWheelOffsets.y > -0.49999f; i++)
        {
            PlayerLoop.RunFrames(1);
            Thread.Sleep(5);
        }
        Assert.Equal(-0.5f, customisation.Variant().FrontWheelOffsets.y, 3);
    }

    [Fact]
    public void TheTestRacesCarTrackAndUpgradesAreChosenWithTheDropdownsAndSliders()
    {
        Program.Start("TestRace");
        PlayerLoop.RunFrames(60);

        Execute("tap carDropDown");
        Assert.Contains("[button] Game/ScreenManager/TestRaceScreen/carDropDown/Dropdown List/Item 3: Corvette C7", Show());
        Execute("tap carDropDown/Dropdown List/Item 2: GT");
        Execute("tap trackDropDown");
        Execute("tap Item 0: Track1");
        Execute("drag intakeSlider 200 0");

        string shown = Show();
        Assert.DoesNotContain("Dropdown List", shown);
        Assert.Contains("[button] Game/ScreenManager/TestRaceScreen/carDropDown\n  \"GT\"", shown.Replace("\r", ""));
        Assert.Matches("\"CSV save name: Ford_GT_2017_Track1_[1-9]-0-0-0-0-0_AI_DRIVER_", shown);
    }

    [Fact]
    public void TheGasPedalHeldThroughTheCountdownLaunchesTheCarAndASteerHalfSteersIt()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);
        Execute("tap Game/ScreenManager/CarScreen/RaceButton");
        PlayerLoop.RunFrames(60);
        Execute("tap Game/ScreenManager/WorldMapScreen/MapRaceEventElement(Clone)");
        Execute("tap RacePopupRaceButton");
        RunUntil(() => HUD.Exists && HUD.Get.IsOpen, 300);
        PlayerLoop.RunFrames(30);
        Execute("tap race_intro_input_blocker");
        CarController player = RaceController.Get.PlayerCar;

        // Held, the pedal starts the countdown and revs the engine up from its idle.
        Execute("hold GasPedal 100");
        Assert.InRange(player.CurrentRevs, 2000f, 9000f);
        Execute("hold GasPedal 200");
        Assert.Equal(CarController.eRaceState.Racing, player.RaceState);
        Assert.NotEqual(CarController.RevCounterResultType.None, player.RevCounterResult);
        Assert.False(RaceController.Get.PlayerInputsLocal.HasSteered);
        Execute("hold LeftSteer 30");
        Assert.True(RaceController.Get.PlayerInputsLocal.HasSteered);
    }
}
