using UnityEngine;
using Xunit;

// The phone's finger from the Player: held keys, and hold, drag and pinch on an object, which the game
// reads from Input's touches and the event system sends to the objects under them; the dropdowns.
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
    public void DraggingOnTheWorldMapPansItsCamera()
    {
        StartPlayer();
        PlayerLoop.RunFrames(60);
        Execute("tap Game/ScreenManager/CarScreen/RaceButton");
        PlayerLoop.RunFrames(60);
        Transform camera = Camera.main.transform;
        Vector3 start = camera.position;

        Execute("drag WorldMapScreen -400 0");
        Assert.True(camera.position.x > start.x + 1f, "not panned: " + camera.position);
    }
}
