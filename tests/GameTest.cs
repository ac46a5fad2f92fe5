using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty engine with its own save folder, and hears what the game logs.
public abstract class GameTest : IDisposable
{
    protected readonly List<string> m_logs = new List<string>();
    protected readonly List<string> m_errors = new List<string>();

    protected static Save Current { get { return HutchSaveManager<Save>.Current; } }

    protected GameTest()
    {
        PlayerLoop.Reset();
        // A race left running stops the save until it ends; each test is a new start of the app.
        SaveManager.AllowSave(true);
        // The game's static input debounce outlives a test, but the engine's clock starts again: so does it.
        GestureController.WaitingForScreens = false;
        foreach (string timer in new[] { "m_nextButtonPress", "m_nextFrameTimer" })
        {
            typeof(GestureController).GetField(timer, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
        }
        PlayerLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "racing-game-tests", Guid.NewGuid().ToString("N"));
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        (type == LogType.Log || type == LogType.Warning ? m_logs : m_errors).Add(condition);
    }

    // The Player's start, up to the Frontend scene that the boot loader loads.
    protected static void StartPlayer()
    {
        Program.Start();
        for (int i = 0; i < 60 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Frontend"; i++)
        {
            PlayerLoop.RunFrames(1);
        }
    }

    // What the Player's show prints now.
    protected static string Show()
    {
        StringWriter output = new StringWriter();
        Commands.Execute("show", output);
        return output.ToString();
    }

    // A Player command that answers nothing, then half a second of frames.
    protected static void Execute(string command)
    {
        StringWriter output = new StringWriter();
        Assert.True(Commands.Execute(command, output));
        Assert.Equal("", output.ToString());
        PlayerLoop.RunFrames(30);
    }

    // Frames until the condition holds, at most that many; what the Player shows when it never does.
    protected static void RunUntil(Func<bool> condition, int frames)
    {
        for (int i = 0; i < frames && !condition(); i++)
        {
            PlayerLoop.RunFrames(1);
        }
        Assert.True(condition(), Show());
    }

    // The app closes after the save had its second to autosave, and opens again on the same phone.
    protected static void Reopen()
    {
        PlayerLoop.RunFrames(70);
        Commands.Execute("quit", TextWriter.Null);
        string folder = PlayerLoop.PersistentDataPath;
        PlayerLoop.Reset();
        PlayerLoop.PersistentDataPath = folder;
        StartPlayer();
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        PlayerLoop.Reset();
    }
}
