using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Prime31;
using UnityEngine;
using Xunit;

// The Player as the phone: the app quits as Unity's player quits, opens again on the same phone (its focus, the
// notifications that came due while it was closed), and tap PATH#N counts as show lists.
public class PlayerQuitTests : GameTest
{
    const string k_marker = "Game/ScreenManager/WorldMapScreen/MapRaceEventElement(Clone)";

    // The Player's quit, then, after that many seconds, a new start of the app on the same data folder: what
    // the program held in memory is gone.
    static void QuitAndStartAgain(int secondsClosed)
    {
        Assert.False(Commands.Execute("quit", TextWriter.Null));
        Thread.Sleep(secondsClosed * 1000);
        string data = Application.persistentDataPath;
        PlayerLoop.Reset();
        PlayerLoop.PersistentDataPath = data;
        EtceteraAndroid.notificationsScheduled.Clear();
        StartPlayer();
    }

    [Fact]
    public void APlayerRunThatQuitsAfterARaceEnds()
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = Application.persistentDataPath;
        using (Process player = Process.Start(start))
        {
            Task<string> output = player.StandardOutput.ReadToEndAsync();
            player.StandardInput.Write("frames 30\ntap RaceButton\nframes 30\ntap " + k_marker + "\nframes 30\ntap RacePopupRaceButton\nframes 300\nshow\nquit\n");
            player.StandardInput.Flush();
            bool ended = player.WaitForExit(60000);
            if (!ended)
            {
                player.Kill();
            }
            Assert.True(ended, "the Player did not end after quit");
            Assert.Contains("screen HUD (", output.Result);
            Assert.Equal(0, player.ExitCode);
        }
    }

    [Fact]
    public void APinnedDebugSectionIsThereAgainAfterTheAppQuits()
    {
        StartPlayer();
        Execute("tap Open Button");
        Execute("tap Pin");
        Assert.Contains(m_logs, log => log.Contains("Saved 1 pinned section"));

        QuitAndStartAgain(0);
        Assert.Contains(m_logs, log => log.Contains("Loaded 1 pinned section"));
    }

    [Fact]
    public void ANotificationThatCameDueWhileTheAppWasClosedIsReceivedWhenItOpensAgainAndTheRestCancelled()
    {
        StartPlayer();
        HutchSaveManager<Save>.Current.SetFlag(Save.Flag.LocalNotificationsEnabled);
        Execute("tap Open Button");
        Execute("tap NotificationsManager - 1 instance");
        Execute("tap Send test notification in 10 seconds time");
        List<string> received = new List<string>();
        Action<string> onReceived = received.Add;
        EtceteraAndroidManager.notificationReceivedEvent += onReceived;
        try
        {
            QuitAndStartAgain(10);
        }
        finally
        {
            EtceteraAndroidManager.notificationReceivedEvent -= onReceived;
        }
        Assert.Single(received);
        Assert.Empty(EtceteraAndroid.notificationsScheduled);
    }

    [Fact]
    public void TapPathNTapsTheNthObjectThatShowListsAtThatPath()
    {
        StartPlayer();
        Execute("tap RaceButton");
        // The tutorial's race and its steps after it done (as a race would leave the save), the map's
        // markers for the races that it opens are made again, after the others.
        HutchSaveManager<Save>.Current.SetFlag(Save.Flag.TutorialRaceFinished);
        HutchSaveManager<Save>.Current.SetFlag(Save.Flag.TutorialGoToMap);
        Execute("key Escape");
        PlayerLoop.RunFrames(30);
        Execute("tap RaceButton");
        PlayerLoop.RunFrames(30);

        Execute("tap " + k_marker + "#2");
        Assert.Contains("popup LadderRacePopup", Show());
    }
}
