using System;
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
        StartPlayer();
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

    // A debuggable singleton: the panel finds its instance and shows its members and buttons.
    [DebuggableClass(DebugPanelFlags.None)]
    class Tuning : PersistentSingleton<Tuning>
    {
        [DebugEdit(null)]
        public int Laps = 3;

        [DebugView]
        public string Track = "Docks";

        [DebugButton("Double")]
        void Double()
        {
            Laps *= 2;
        }
    }

    [Fact]
    public void TheDebugPanelShowsTheInstancesOfADebuggableSingletonAndCallsItsButtons()
    {
        StartPlayer();
        Tap("Open Button");
        PlayerLoop.RunFrames(30);
        Assert.False(GUIRecord.Find("DeveloperToolsTests.Tuning - 0 instances").Enabled);
        Tap("Close Debug");
        PlayerLoop.RunFrames(30);

        PersistentSingleton<Tuning>.Create();
        Tap("Open Button");
        PlayerLoop.RunFrames(30);
        Tap("DeveloperToolsTests.Tuning - 1 instance");
        Assert.NotNull(GUIRecord.Find("\"Docks\"", GUIItemKind.Label));
        GUIRecord.Click(GUIRecord.Find("  +  ").Rect.center);
        PlayerLoop.RunFrames(2);
        Tap("Double");
        Assert.Equal(8, SingletonBehaviour<Tuning>.Instance.Laps);
        Assert.Equal("8", GUIRecord.Items.SkipWhile(i => i.Text != "Laps").ElementAt(2).Text);
    }

    [Fact]
    public void TheDebugPanelKeepsItsPinnedSectionsAndWidthForTheNextStart()
    {
        StartPlayer();
        Tap("Open Button");
        PlayerLoop.RunFrames(30);
        GUIRecord.Click(GUIRecord.Items.SkipWhile(i => i.Text != "DebugPanelOptions - static").First(i => i.Text == "Pin").Rect.center);
        PlayerLoop.RunFrames(2);
        // Pinned and unpinned again before the pinned view drew it.
        for (int n = 0; n < 2; n++)
        {
            GUIRecord.Click(GUIRecord.Items.SkipWhile(i => i.Text != "ShaderLods - static").First(i => i.Text == "Pin").Rect.center);
            PlayerLoop.RunFrames(2);
        }
        Tap("Chunkier");
        Assert.Equal(1440, SingletonBehaviour<DebugPanel>.Instance.ScreenWidth);
        Commands.Execute("quit", m_output);

        string folder = PlayerLoop.PersistentDataPath;
        PlayerLoop.Reset();
        PlayerLoop.PersistentDataPath = folder;
        StartPlayer();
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
        StartPlayer();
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
        StartPlayer();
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

    // A script that takes 10ms of each frame's Update.
    class BusyScript : MonoBehaviour
    {
        void Update()
        {
            System.Threading.Thread.Sleep(10);
        }
    }

    [Fact]
    public void TheProfilerOverlayDrawsItsGraphEachFrameAndItsTimingsEachHalfSecond()
    {
        StartPlayer();
        new GameObject("Script").AddComponent<BusyScript>();
        MainCamera();
        FrameTimerReport.Create().ReportOnScreen = true;
        PlayerLoop.RunFrames(60);

        FrameTiming frame = FrameTimer.History.Last();
        Assert.Equal(1, frame.CustomCount);
        Assert.InRange(frame.Custom[0].End, frame.Custom[0].Start, frame.End);
        Assert.Empty(m_errors);
    }

    [Fact]
    public void TinyFontGlyphsAreCellsOfItsFontTextureAndTextIsDrawnOneCellAChar()
    {
        Assert.Equal(4, TinyFont.CharWidth);
        Assert.Equal(6, TinyFont.CharHeight);

        PixelDrawer drawer = new PixelDrawer(12, 8, Color.blue);
        PixelRegion region = drawer.GetRegion(1, 1, 10, 6);
        region.Text("ab", 1, 0, Color.white, Color.red);
        Texture2D texture = drawer.GetTexture();

        Assert.Equal(Color.clear, texture.GetPixel(1, 1));
        Assert.Equal(Color.red, texture.GetPixel(2, 1));
        Assert.Equal(Color.red, texture.GetPixel(9, 6));
        Assert.Equal(Color.clear, texture.GetPixel(10, 6));
        Assert.Equal(Color.blue, texture.GetPixel(11, 7));
    }

    [Fact]
    public void TheGpuProfilerStaysOffOnTheStandInPhonesGpuWhichIsNoAdreno()
    {
        StartPlayer();
        MainCamera();
        FrameTimerReport.Create();
        GpuProfiler.Create().ReportOnScreen = true;
        PlayerLoop.RunFrames(30);

        Assert.Equal(GpuProfilerMode.None, GpuProfiler.CurrentMode);
        Assert.Contains("[Profiler] Unsupported GPU \"ARM Mali-G76\" - leaving profiler disabled", m_logs);
        Assert.Empty(m_errors);
    }

    // What a graphic's mesh spells: each quad's glyph, from its atlas cell.
    class Glyphs : BaseMeshEffect
    {
        public string Text;

        public override void ModifyMesh(VertexHelper vh)
        {
            StringBuilder text = new StringBuilder();
            UIVertex vertex = new UIVertex();
            for (int i = 0; i < vh.currentVertCount; i += 4)
            {
                vh.PopulateUIVertex(ref vertex, i);
                text.Append((char)vertex.uv0.x);
            }
            Text = text.ToString();
        }
    }

    [Fact]
    public void TheCountersShowTheFrameRateOfTheFixedTimeStepAndTheirCounts()
    {
        StartPlayer();
        new GameObject("FPS Counter").AddComponent<HutchFPSCounter>();
        OnCanvas("Frame Rate").gameObject.AddComponent<UiFps>();
        Glyphs fps = PhoneScreen.Find("Frame Rate/FPS").AddComponent<Glyphs>();
        Glyphs ms = PhoneScreen.Find("Frame Rate/MS").AddComponent<Glyphs>();
        OnCanvas("Count").gameObject.AddComponent<UiCounter>().GetCount = () => 42;
        PlayerLoop.RunFrames(200);

        Assert.NotNull(GUIRecord.Find("FPS: 60", GUIItemKind.Label));
        Assert.Equal("60.0 fps -", fps.Text);
        Assert.Equal("16.7 ms/frame", ms.Text);
        Assert.Equal("Count: 42", PhoneScreen.Find("Count/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void TheClockOffsetSetInTheDebugPanelShowsOnTheDebugOverlayUntilItIsZeroAgain()
    {
        StartPlayer();
        Tap("Open Button");
        PlayerLoop.RunFrames(30);
        Tap("TimeUtils - static");
        Assert.Null(PhoneScreen.Find("Time Offset"));

        Tap("+h");
        PlayerLoop.RunFrames(1);
        Assert.Equal(TimeSpan.FromHours(1), TimeUtils.Offset);
        Assert.Equal("Offset: 01:00:00", PhoneScreen.Find("Time Offset/Offset").GetComponent<Text>().text);

        Tap("zero");
        Assert.Null(PhoneScreen.Find("Time Offset"));
        Assert.Empty(m_errors);
    }

    [Fact]
    public void HutchLogLinesOfASilencedChannelReachTheTopicLogUnderTheirHutchPrefix()
    {
        StartPlayer();
        HutchCore.SetLogChannelStatus("Store", false);
        m_logs.Clear();

        HutchCore.Log("HutchStore: products requested", "Store");
        HutchCore.Log("no prefix here", "Store");
        Assert.Contains("[HutchStore] products requested", m_logs);
        Assert.Contains("[Hutch] no prefix here", m_logs);
        Assert.DoesNotContain("HutchStore: products requested", m_logs);

        LogTopics.Disable(Topic.HutchStore);
        m_logs.Clear();
        HutchCore.Log("HutchStore: silent", "Store");
        LogTopics.Enable(Topic.HutchStore);
        Assert.Empty(m_logs);
    }
}
