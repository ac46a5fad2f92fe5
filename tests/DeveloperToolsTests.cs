using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The development build's tools: the debug panel, frame timing, the profiler overlays and the counters.
public class DeveloperToolsTests : GameTest
{
    readonly StringWriter m_output = new StringWriter();

    // The frame timer's statics last as long as the app; each test is a new start of it.
    public DeveloperToolsTests()
    {
        typeof(FrameTimer).GetField("Frame", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        typeof(FrameTimer).GetField("Timings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    void Tap(string path)
    {
        Commands.Execute("tap " + path, m_output);
    }

    static Camera MainCamera()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        return camera.AddComponent<Camera>();
    }

    static RectTransform OnCanvas(string name)
    {
        RectTransform canvas = new GameObject("Canvas", typeof(RectTransform)).GetComponent<RectTransform>();
        canvas.gameObject.AddComponent<Canvas>();
        return TransformExtensions.AddUiChild(canvas, name);
    }

    [Fact]
    public void TheDebugPanelOpensFromItsButtonShowsTheDebuggableClassesAndEditsTheirMembers()
    {
        Program.Start();
        Assert.Empty(GUIRecord.Items);

        Tap("Open Button");
        PlayerLoop.RunFrames(30);
        Assert.NotNull(GUIRecord.Find("ShaderLods - static", GUIItemKind.Button));

        Tap("DebugPanelOptions - static");
        Assert.NotNull(GUIRecord.Find("VerticalAlignment", GUIItemKind.Label));
        Assert.False(GUIRecord.Find("Top", GUIItemKind.Button).Enabled);
        Tap("Bottom");
        Assert.Equal(VerticalAlignment.Bottom, DebugPanelOptions.VerticalAlignment);
        DebugPanelOptions.VerticalAlignment = VerticalAlignment.Top;

        Tap("Close Debug");
        PlayerLoop.RunFrames(30);
        Assert.Empty(GUIRecord.Items);
        Assert.True(PhoneScreen.Find("Open Button").activeInHierarchy);
        Assert.Empty(m_errors);
    }

    [Fact]
    public void TheDebugPanelKeepsItsPinnedSectionsAndWidthForTheNextStart()
    {
        Program.Start();
        Tap("Open Button");
        PlayerLoop.RunFrames(30);
        Tap("Pin");
        Tap("Chunkier");
        Assert.Equal(1440, SingletonBehaviour<DebugPanel>.Instance.ScreenWidth);
        Commands.Execute("quit", m_output);

        string folder = PlayerLoop.PersistentDataPath;
        PlayerLoop.Reset();
        PlayerLoop.PersistentDataPath = folder;
        Program.Start();
        Assert.Equal(1440, SingletonBehaviour<DebugPanel>.Instance.ScreenWidth);
        Tap("Open Button");
        Assert.NotNull(GUIRecord.Find("DebugPanelOptions - static", GUIItemKind.Button));
        Assert.Null(GUIRecord.Find("ShaderLods - static", GUIItemKind.Button));

        Tap("Open Debug");
        PlayerLoop.RunFrames(30);
        Assert.NotNull(GUIRecord.Find("ShaderLods - static", GUIItemKind.Button));
        Assert.Empty(m_errors);
    }

    [Fact]
    public void TheFrameTimerRecordsTheFramesPhasesInOrderAndTheReportDumpsThem()
    {
        Program.Start();
        MainCamera();
        FrameTimerReport.Create().ReportToConsole = true;
        PlayerLoop.RunFrames(8);

        // At 60 frames a second, one frame in six has no fixed step of 0.02s.
        FrameTiming frame = FrameTimer.History.Last(f => f.PhaseCount == 5);
        PhaseTiming[] phases = frame.Phases.Take(frame.PhaseCount).ToArray();
        Assert.Equal(new[] { FramePhase.Update, FramePhase.LateUpdate, FramePhase.PreCull, FramePhase.PreRender, FramePhase.PostRender }, phases.Select(p => p.Phase));
        Assert.True(phases.All(p => frame.Start <= p.Start && p.Start <= p.End && p.End <= frame.End));

        string dump = m_logs.Single(l => l.StartsWith("[Profiler] Frame " + frame.Frame + " took"));
        string[] dumped = dump.Split('\n').Skip(1).Select(l => l.Trim().Split(':')[0]).Where(l => l != "(unity)").ToArray();
        Assert.Equal(phases.Select(p => p.Phase.ToString()), dumped);
        Assert.Empty(m_errors);
    }

    // A script that times its own Update as a custom timing.
    class TimedScript : MonoBehaviour
    {
        void Update()
        {
            FrameTimer.StopCustom(FrameTimer.StartCustom(0));
        }
    }

    [Fact]
    public void OtherScriptsRunWithinTheFramePhasesThatTheFrameTimerRecords()
    {
        Program.Start();
        new GameObject("Script").AddComponent<TimedScript>();
        MainCamera();
        FrameTimerReport.Create();
        PlayerLoop.RunFrames(8);

        foreach (FrameTiming frame in FrameTimer.History.Skip(FrameTimer.MaxFrames - 6))
        {
            PhaseTiming update = frame.Phases.First(p => p.Phase == FramePhase.Update);
            Assert.Equal(1, frame.CustomCount);
            Assert.InRange(frame.Custom[0].Start, update.Start, update.End);
            Assert.InRange(frame.Custom[0].End, update.Start, update.End);
        }
    }
}
