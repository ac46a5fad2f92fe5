/*
 * Shows GPU busy percentage as a column graph and a three-row table. The mode comes from the
 * device vendor and name unless ForceMode overrides it, and only Adreno has a backend. Any other
 * mode leaves SupportedPlatform false and History and Error null. Awake starts the Adreno backend,
 * and UpdateHistory then polls it and repaints its status into the title. The drawing methods
 * scale by percent rather than duration. The table combines the averaged percent with FrameTimer's
 * average frame time to give GPU milliseconds and a ceiling FPS.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// A timing snapshot.
/// </summary>
public class GpuTiming : IProfilerSample<int>
{
    /// <summary>
    /// End time of the work. Start time = `End - TotalTime`. Units are device dependent.
    /// </summary>
    public int End { get; set; }

    /// <summary>
    /// The GPU busy percentage
    /// </summary>
    public float Percent;

    /// <summary>
    /// Example: previous 5000 and seconds 0.5 give true once End reaches 5500.
    /// </summary>
    public bool HasElapsed(int previous, float seconds)
    {
        return End >= previous + (seconds * 1000);
    }
}

public class GpuProfiler : ProfilerReporter<GpuTiming, int>
{
#region Static stuff

    /// <summary>
    /// Must stay declared above DetectedMode, because static initialisers run in text order and
    /// DetectMode reads this string.
    /// </summary>
    public static readonly string DeviceName = StringExtensions.Args("{0} {1}", SystemInfo.graphicsDeviceVendor, SystemInfo.graphicsDeviceName);

    public static readonly GpuProfilerMode DetectedMode = DetectMode();

    public static GpuProfilerMode ForcedMode { get; private set; }

    public static GpuProfilerMode CurrentMode
    {
        // Forcing None falls back to detection, so ForceMode cannot switch detection off.
        get { return ForcedMode == GpuProfilerMode.None ? DetectedMode : ForcedMode; }
    }

    private static GpuProfilerMode DetectMode()
    {
        // https://docs.unity3d.com/ScriptReference/SystemInfo-graphicsDeviceVendor.html

        if (DeviceName.StartsWith("Qualcomm Adreno "))
        {
            return GpuProfilerMode.Adreno;
        }

        return GpuProfilerMode.None;
    }

    /// <summary>
    /// Static and lazily allocated, so every GpuProfiler instance shares one custom timing ID; -1
    /// means not yet allocated.
    /// </summary>
    private static int MyTimerId = -1;
    
    /// <summary>
    /// Initialise the GPU profiler with the desired mode.
    /// 
    /// Default behaviour is to auto detect the mode.
    /// </summary>
    public static void ForceMode(GpuProfilerMode mode)
    {
        // Awake reads CurrentMode once to start the backend, so call this before Create for the
        // forced mode to take effect.
        ForcedMode = mode;
    }

    /// <summary>
    /// Create and return a new GPU profiler attached to the main camera. This should only be called once.
    /// </summary>
    /// <returns>A new GPU profiler</returns>
    public static GpuProfiler Create()
    {
        GameObject go = Camera.main.gameObject;
        // AddComponent adds another component on every call, unlike FrameTimerReport.Create, which
        // reuses an existing one.
        GpuProfiler gpu = go.AddComponent<GpuProfiler>();
        gpu.GraphHeight = 0.19f;
        // Anchored at the left edge, opposite the CPU report at 0.99.
        gpu.GraphX = 0.01f;
        gpu.GraphTop = 0.95f;

        return gpu;
    }

#endregion

    /// <summary>
    /// Shared by the graph column and the first metric row, so both show the same colour.
    /// </summary>
    private Color GraphColour = Color.green;  // Adreno inline graph colour

    private CharArrayBuilder Text, Subtext;

    protected override bool SupportedPlatform
    {
        get { return CurrentMode != GpuProfilerMode.None; }
    }

    protected override int GraphWidth
    {
        get { return 150; }
    }

    protected override int GetTimerId()
    {
        if (MyTimerId < 0)
        {
            MyTimerId = FrameTimerReport.AddCustomTiming("GPU Timer", new Color(0.5f, 1f, 0.5f, 0.75f));
        }

        return MyTimerId;
    }

    protected override void Init()
    {
        Text = new CharArrayBuilder(100);
        Subtext = new CharArrayBuilder(50);
    }

    protected override void Awake()
    {
        switch (CurrentMode)
        {
        case GpuProfilerMode.Adreno:
            Debug.Log(Topic.Profiler, "Initialising GPU profiler in Adreno mode for {0}", DeviceName.Quote());

            // The backend is given the 150-pixel graph width.
            AdrenoGpuProfiler.Initialise(GraphWidth);
            break;
        default:
            Debug.Log(Topic.Profiler, "Unsupported GPU {0} - leaving profiler disabled", DeviceName.Quote());
            break;
        }

        base.Awake();
    }

    protected override int GetMaxDuration()
    {
        // DrawGraphLine ignores this value and scales by percent, so any positive constant works.
        return 1;
    }

    protected override int GetMetricsCount()
    {
        // Matches the three rows DrawTimings draws at TimingsY(0) to TimingsY(2).
        return 3;
    }

    protected override List<ProfilerMetric> GetMetrics()
    {
        List<ProfilerMetric> list = new List<ProfilerMetric>();
        list.Add(new ProfilerMetric("GPU Busy", GraphColour, TextColour));
        list.Add(new ProfilerMetric("Time/frame", TextureBackground, TextColour));
        list.Add(new ProfilerMetric("Max FPS", TextureBackground, TextColour));
        return list;
    }


    protected override bool UpdateHistory()
    {
        switch (CurrentMode)
        {
        case GpuProfilerMode.Adreno:
            // Title can dip in and out, repaint as necessary
            if (Error == null)
            {
                // The status is only shown when there is no error and it is non-empty, so an empty
                // status leaves the previous title in place.
                char[] status = AdrenoGpuProfiler.GetStatus();
                if (status != null)
                {
                    int length = CharArrayBuilder.GetLength(status);
                    if (length > 0)
                    {
                        TitleLeft(status);
                    }
                }
            }
            // The backend's Update result is returned directly; unsupported modes report false.
            return AdrenoGpuProfiler.Update();
        default:
            break;
        }

        return false;
    }

    private List<GpuTiming> GetHistory()
    {
        switch (CurrentMode)
        {
        case GpuProfilerMode.Adreno:
            // Returns the backend's own list, not a copy.
            return AdrenoGpuProfiler.History;
        default:
            break;
        }

        return null;
    }

    private string GetError()
    {
        switch (CurrentMode)
        {
        case GpuProfilerMode.Adreno:
            return AdrenoGpuProfiler.Error;
        default:
            break;
        }

        return null;
    }

    protected override List<GpuTiming> History
    {
        get { return GetHistory(); }
    }

    protected override string Error
    {
        get { return GetError(); }
    }

    protected override void DumpTimings(GpuTiming usage)
    {
        Debug.Log("GPU usage: {0:F2}%", usage.Percent);
    }

    protected override void DrawGraphLine(PixelRegion pixels, int maxDuration, GpuTiming timings, int x, int xOffset, int yOffset, bool debug = false)
    {
        // Each of the 50 pixels covers 2%. Example: p = 0.37 fills pixels 0–17 and blends pixel 18
        // at (0.37 − 0.36) / 0.02 = 0.5. Pixel 19 and above are background. Float accumulation in
        // sum can shift the edge slightly.
        float p = Mathf.Clamp01(timings.Percent / 100.0f);
        float step = 0.02f;
        float sum = 0;
        for (int i = 0; i < 50; i++)
        {
            Color colour;
            if (sum + step <= p)
            {
                colour = GraphColour;
            }
            else if (sum >= p)
            {
                colour = GraphBackground;
            }
            else
            {
                float proportion = (p - sum) / step;
                colour = Color.Lerp(GraphBackground, GraphColour, proportion);
            }

            pixels.Set(xOffset + x, yOffset + i, colour);

            sum += step;
        }
    }

    protected override void DrawGraphMarkers(PixelRegion pixels, GpuTiming timings, int x, int xOffset, int yOffset)
    {
        // No GC marker is drawn here; the rows below the graph are just cleared.
        for (int y = 0; y < yOffset; y++)
        {
            pixels.Set(x + xOffset, y, TextureBackground);
        }
    }

    protected override void DrawTimings(List<GpuTiming> timings)
    {
        Text.Clear();
        Text.Append(DeviceName, 0);
        Text.Append(string.Empty, 20);
        TitleLeft(Text);

        // With no samples only the device-name title is drawn, which also avoids dividing by zero.
        int num = timings.Count;
        if (num > 0)
        {
            float average = 0;
            foreach (GpuTiming timing in timings)
            {
                // Each sample is clamped to 0–100 so an outlier cannot push the average out of
                // range.
                average += Mathf.Clamp(timing.Percent, 0, 100);
            }

            average /= timings.Count;

            Text.Clear();
            Subtext.Clear();
            Subtext.Append(average, "F3");
            Text.Append(Subtext, 14);
            Text.Append('%');
            DrawNumber(Timings, 0, TimingsY(0), Text);

            float frameTime = FrameTimer.AverageFrameDuration(0.5f) * 1000;
            // Example: a 40% average with a 16.667 ms frame gives 6.667 ms of GPU time and a max
            // FPS of about 150.
            float gpuTime = frameTime * (average / 100);

            Text.Clear();
            Subtext.Clear();
            Subtext.Append(gpuTime, "F3");
            Text.Append(Subtext, 14);
            Text.Append("ms", 0);
            DrawNumber(Timings, 0, TimingsY(1), Text);

            // A 0% average makes gpuTime 0, and float division then yields infinity instead of
            // throwing.
            float maxFPS = 1000 / gpuTime;

            Text.Clear();
            Subtext.Clear();
            Subtext.Append(maxFPS, "F3");
            Text.Append(Subtext, 14);
            DrawNumber(Timings, 0, TimingsY(2), Text);
        }
    }
}
