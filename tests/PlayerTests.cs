using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start: the Player loads the first scene and answers its commands.
public class PlayerTests : GameTest
{
    [Fact]
    public void ThePlayerStartsOnTheFirstSceneRunsFramesAndQuits()
    {
        Program.Start();
        Assert.Equal("Frontend", SceneManager.GetActiveScene().name);

        StringWriter output = new StringWriter();
        Assert.True(Commands.Execute("frames 10", output));
        Assert.Equal(12, Time.frameCount);
        Assert.True(Commands.Execute("jump", output));
        Assert.Contains("unknown command: jump", output.ToString());
        // The garage's Upgrades, Customise and Shop buttons each hold a cooldownGauge: a name that several objects end is no object.
        Assert.True(Commands.Execute("frames 50", output));
        Assert.Null(PhoneScreen.Find("cooldownGauge"));
        Assert.False(Commands.Execute("quit", output));
        Assert.True(PlayerLoop.QuitRequested);
    }
}
