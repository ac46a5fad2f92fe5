/*
 * Runs an on-screen profiler overlay for a subclass that supplies samples, metrics and drawing.
 * Each frame, Update asks UpdateHistory for a new sample, records it in PendingSamples, prints it
 * to the console if asked, and wakes a background render thread. The render thread updates the
 * reporting period and redraws the graph into a PixelDrawer once TimingsPeriod has elapsed. An
 * end-of-frame coroutine then spins until that render finishes, draws any error text, uploads the
 * texture and draws it as a GL quad. HistoryFrame, GraphFrame, PendingSamples and the pixel
 * regions are shared between the main thread and the render thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public class ProfilerMetric
{
  public string Name;
  public Color GraphColour;
  public Color LabelColour;

  public ProfilerMetric(string name, Color graphColour, Color labelColour)
  {
    Name = name;
    GraphColour = graphColour;
    LabelColour = labelColour;
  }
}

public abstract class ProfilerReporter : MonoBehaviour
{
  public bool ReportToConsole;
  public bool ReportOnScreen;

  /// <summary>
  /// GraphHeight is the fraction of screen height that the 50-pixel graph area is scaled to fill.
  /// GraphX and GraphTop place the overlay as fractions of screen width and height.
  /// </summary>
  public float GraphHeight = 0.2f;
  public float GraphX = 1;
  public float GraphTop = 0.9f;

  [Range(0f, 1f)]
  public float GraphAlpha = 0.75f;

  protected ProfilerReporter()
  {
  }
}

public abstract class ProfilerReporter<TSample, TTime> : ProfilerReporter
  where TSample : class, IProfilerSample<TTime>
  where TTime : struct
{
  private const string ShaderName = "FlatTexture";

  /// <summary>
  /// The graph region is GraphTopPixels + GraphPixelHeight + GraphBottomPixels = 54 rows tall; its
  /// bottom 3 rows hold the period markers.
  /// </summary>
  protected const int GraphPixelHeight = 50;
  protected const int GraphTopPixels = 1;
  protected const int GraphBottomPixels = 3;

  /// <summary>
  /// Length of one reporting period, passed to the samples' HasElapsed.
  /// </summary>
  protected const float TimingsPeriod = 0.5f;

  private const int Margin = 5;
  /// <summary>
  /// Width of the timings column, counted in font characters.
  /// </summary>
  private const int MetricDataChars = 21;

  protected Color TextColour = new Color(1f, 1f, 1f, 0.75f);
  protected Color DisabledColour = new Color(0.67f, 0.67f, 0.67f, 0.75f);

  protected Color TextureBackground = new Color(0f, 0f, 0f, 0.25f);

  protected Color GraphBackground = new Color(0f, 0f, 0f);

  protected List<ProfilerMetric> Metrics;

  private int MetricsCount;

  private Material TextureMaterial;

  protected PixelRegion Timings;
  private PixelDrawer Drawer;

  private PixelRegion Title;
  private PixelRegion Graph;

  /// <summary>
  /// Frame on which Update last got a new sample. The render thread compares GraphFrame against it,
  /// and the console output compares ConsoleFrame against it.
  /// </summary>
  private int HistoryFrame;
  private int ConsoleFrame;

  // Frame that last graph texture was drawn for.
  private int GraphFrame;

  // The maximum duration used to scale the graph.
  private TTime MaxDuration;

  // End time of the current reporting period.
  private TTime PeriodEnd;

  private bool Started;

  private int LastGraphX;
  private TTime LastGraphTime;

  // Samples not yet reported.
  private List<TSample> PendingSamples;
  // First and last index of samples in history to report.
  private int PreviousPeriodStartSample;
  /// <summary>
  /// These indices count back from the newest history entry, with 0 as the newest; they are -1
  /// until the first period ends.
  /// </summary>
  private int PeriodStartSample;
  private int PeriodEndSample;

  private Coroutine EndOfFrameRoutine;

  protected abstract bool SupportedPlatform { get; }

  protected abstract int GraphWidth { get; }
  protected abstract List<TSample> History { get; }
  protected abstract string Error { get; }

  protected abstract void Init();
  protected abstract TTime GetMaxDuration();
  protected abstract int GetMetricsCount();
  protected abstract List<ProfilerMetric> GetMetrics();
  protected abstract bool UpdateHistory();
  protected abstract void DumpTimings(TSample sample);

  protected abstract void DrawGraphLine(PixelRegion pixels, TTime columnHeight, TSample sample, int x, int xOffset, int yOffset, bool debug = false);
  protected abstract void DrawGraphMarkers(PixelRegion pixels, TSample timings, int x, int xOffset, int yOffset);
  protected abstract void DrawTimings(List<TSample> samples);

  // Render thread objects

  private bool RenderStarted;
  /// <summary>
  /// Volatile flag the render thread sets when a render pass ends and WaitForRender spins on.
  /// </summary>
  private volatile bool RenderFinished;
  private Thread RenderThread;
  private AutoResetEvent RenderThreadWake;
  private bool RenderThreadDie;


  protected virtual int GetTimerId()
  {
    return -1;
  }

  protected virtual void Awake()
  {
    // On unsupported platforms nothing is set up, and every Unity callback below returns early.
    if (SupportedPlatform)
    {
      GetTimerId();
      Init();

      FixTextureSize();
      PendingSamples = new List<TSample>();

      RenderThreadWake = new AutoResetEvent(false);
      RenderThread = new Thread(RenderWorker);
      RenderThread.Start();
    }
  }

  private void OnEnable()
  {
    if (SupportedPlatform)
    {
      // RenderThreadDie is set only by OnDisable, so the first OnEnable after Awake keeps the
      // thread Awake started.
      if (RenderThreadDie)
      {
        // Restart the render thread stopped when disabled.
        RenderThread.Join();
        RenderThreadDie = false;
        RenderStarted = false;
        RenderFinished = false;
        RenderThread = new Thread(RenderWorker);
        RenderThread.Start();
      }

      EndOfFrameRoutine = StartCoroutine(EndOfFrame());
    }
  }

  private void OnDisable()
  {
    if (SupportedPlatform)
    {
      if (EndOfFrameRoutine != null)
      {
        StopCoroutine(EndOfFrameRoutine);
        EndOfFrameRoutine = null;
      }

      // Kill the render thread.
      RenderThreadDie = true;
      RenderThreadWake.Set();
    }
  }

  protected virtual void Update()
  {
    if (!SupportedPlatform)
    {
      return;
    }
    if (UpdateHistory())
    {
      // If there is a new sample (e.g. from a callback) then do things now to
      // avoid doing them on the render thread.

      if (History.Count > 0)
      {
        TSample sample = History.Last();

        // Record the sample.
        PendingSamples.Add(sample);

        if (!Started)
        {
          // The first sample starts the first period at its own end time. The -1 indices mean no
          // period markers are drawn until that period has elapsed.
          PeriodStartSample = -1;
          PeriodEndSample = -1;

          PeriodEnd = sample.End;
          Started = true;
        }
      }

      // When not reporting on screen, drop pending samples older than the
      // timings period so the buffer doesn't grow.
      if (!ReportOnScreen)
      {
        // At least one sample is always kept, so HasElapsed has a newest sample to compare
        // against.
        if (PendingSamples.Count > 1)
        {
          TSample last = PendingSamples.Last();

          while (PendingSamples.Count > 1)
          {
            TSample first = PendingSamples[0];

            if (last.HasElapsed(first.End, TimingsPeriod))
            {
              PendingSamples.RemoveAt(0);
            }
            else
            {
              break;
            }
          }
        }
      }

      HistoryFrame = Time.frameCount;
    }

    // The newest sample is printed at most once per new history frame.
    if (ReportToConsole && ConsoleFrame < HistoryFrame)
    {
      List<TSample> history = History;
      if (history != null)
      {
        int count = history.Count;
        if (count > 0)
        {
          DumpTimings(history[count - 1]);
        }
      }

      ConsoleFrame = HistoryFrame;
    }

    if (ReportOnScreen)
    {
      FixTextureSize();

      // RenderStarted tells WaitForRender at the end of this frame that it must wait for the pass
      // just requested.
      if (RenderThread.IsAlive)
      {
        RenderThreadWake.Set();
        RenderStarted = true;
      }
      else
      {
        Debug.LogError(Topic.Profiler, "{0}: Render thread is dead!", GetType().Name);
      }
    }
  }

  void RenderWorker()
  {
    while (true)
    {
      RenderThreadWake.WaitOne();

      if (RenderThreadDie)
      {
        Debug.Log(Topic.Profiler, "{0}: Render thread exiting", GetType().Name);
        break;
      }

      try
      {
        DoRender();
      }
      finally
      {
        // Setting the flag in finally lets WaitForRender stop spinning even when DoRender throws.
        RenderFinished = true;
      }
    }
  }

  protected void TitleLeft(char[] text)
  {
    Title.Text(text, 0, 0, TextColour, TextureBackground);
  }

  protected void TitleRight(char[] text)
  {
    int len = CharArrayBuilder.GetLength(text);
    // This right-aligns the text using the length from CharArrayBuilder.GetLength: with that
    // length 5, the text starts 5 character widths in from the title's right edge.
    int right = Title.Width - TinyFont.CharWidth * len;
    Title.Text(text, right, 0, TextColour, TextureBackground);
  }

  // Get Y for a metrics entry (line).
  protected int TimingsY(int index)
  {
    return (Metrics.Count - index - 1) * TinyFont.CharHeight;
  }

  protected void DrawNumber(PixelRegion region, int x, int y, char[] text)
  {
    // Leading '0', '.' and ' ' characters are drawn in DisabledColour until the first other
    // character; after that everything uses TextColour. For "00.50", "00." is dim and "50" is
    // bright.
    bool isZero = true;
    int len = CharArrayBuilder.GetLength(text);
    for (int i = 0; i < len; i++)
    {
      char ch = text[i];
      if (ch != '0' && ch != '.' && ch != ' ')
      {
        isZero = false;
      }

      Color fg = isZero ? DisabledColour : TextColour;
      region.Text(ch, x, y, fg, TextureBackground);
      x += TinyFont.CharWidth;
    }
  }

  // Render thread

  void DoRender()
  {
    // This guard skips a pass when no new sample has arrived since the last one, since the thread
    // can be woken more than once per history frame.
    if (GraphFrame >= HistoryFrame)
    {
      return;
    }
    GraphFrame = HistoryFrame;

    if (History == null)
    {
      return;
    }

    // The graph is redrawn only when a reporting period ends, scaled by the subclass's current
    // maximum.
    bool periodChanged = UpdateTimings();
    if (periodChanged)
    {
      RedrawGraph(GetMaxDuration());
    }
  }

  void WaitForRender()
  {
    // If Update did not wake the thread this frame, there is nothing to wait for. Otherwise this
    // spins on the main thread until RenderFinished is set, then clears both flags for the next
    // frame.
    if (RenderStarted)
    {
      if (!RenderThread.IsAlive)
      {
        Debug.LogError(Topic.Profiler, "{0}: Render thread is dead!", GetType().Name);
        return;
      }

      int loops = 0;
      while (!RenderFinished)
      {
        loops++;
      }

      // Allow the render thread to wake early.
      RenderStarted = false;
      RenderFinished = false;
    }
  }

  void UpdateScreen()
  {
    int timer = GetTimerId();
    // A non-negative timer id wraps the screen update in FrameTimer's custom timing.
    if (timer >= 0)
    {
      int id = FrameTimer.StartCustom(timer);
      DoUpdateScreen();
      FrameTimer.StopCustom(id);
    }
    else
    {
      DoUpdateScreen();
    }
  }

  void DoUpdateScreen()
  {
    // The render pass must finish before the error text is drawn and the texture uploaded, so the
    // two threads do not write the regions at the same time.
    WaitForRender();

    string error = Error;
    if (error != null)
    {
      DrawError(error);
    }

    DisplayTexture();
  }

  void FixTextureSize()
  {
    int count = GetMetricsCount();
    // The texture only grows: fewer metrics keep the old layout. On the first call Drawer is null,
    // so the layout is built without a warning.
    if (count > MetricsCount)
    {
      if (Drawer != null)
      {
        Debug.LogWarning(Topic.Profiler, "Allocating new texture as we have more metrics ({0} > {1})", count, MetricsCount);
      }
      MakePixels();
    }
  }

  void MakePixels()
  {
    Metrics = GetMetrics();
    MetricsCount = Metrics.Count;

    int charHeight = TinyFont.CharHeight;

    int titleHeight = charHeight;
    int timingsHeight = MetricsCount * charHeight;

    // Height is title + 50 + timings + 4 margins. With CharHeight 6 and 3 metrics that is
    // 6+50+18+20 = 94.
    int height = titleHeight + GraphPixelHeight + timingsHeight + Margin * 4;
    int width = GraphWidth + Margin * 2;
    Drawer = new PixelDrawer(width, height, TextureBackground);
    // Clearing the material makes DisplayTexture build a new one bound to the new texture.
    TextureMaterial = null;

    int bottom = height - Margin - titleHeight;
    Title = Drawer.GetRegion(Margin, bottom, GraphWidth, titleHeight);
    Title.Fill(TextureBackground);

    int graphHeight = GraphTopPixels + GraphPixelHeight + GraphBottomPixels;

    // The graph sits 4 pixels below the title; it is 54 rows tall.
    bottom -= (4 + graphHeight);
    Graph = Drawer.GetRegion(Margin, bottom, GraphWidth, graphHeight);
    Graph.Fill(TextureBackground);

    // The timings column sits at the bottom-left, with the metric labels to its right. These
    // regions stay registered, so each GetTexture writes their changes.
    Timings = Drawer.GetRegion(Margin, Margin, MetricDataChars * TinyFont.CharWidth, timingsHeight);
    Timings.Fill(TextureBackground);

    DrawLabels();
  }

  void DrawLabels()
  {
    // Each label row has a square colour swatch, then the metric name. Rows go from the top down,
    // matching TimingsY.
    int colourSize = Math.Max(TinyFont.CharWidth, TinyFont.CharHeight);
    int labelOffset = 3;

    int right = Margin + MetricDataChars * TinyFont.CharWidth + labelOffset;
    int height = Metrics.Count * TinyFont.CharHeight;
    using (DisposableRegion region = Drawer.TempRegion(right, Margin, Drawer.Width - right, height))
    {
      region.Fill(TextureBackground);

      int labelX = colourSize + labelOffset;
      int y = height;
      for (int i = 0; i < Metrics.Count; i++)
      {
        ProfilerMetric metric = Metrics[i];

        y -= TinyFont.CharHeight;

        region.Fill(new IntRect(0, y, colourSize, colourSize), metric.GraphColour);
        region.Text(metric.Name, labelX, y, metric.LabelColour, TextureBackground);
      }
    }
  }

  void DrawError(string error)
  {
    int width = Drawer.Width - Margin * 2;
    int height = Drawer.Height - Margin * 2;
    using (DisposableRegion region = Drawer.TempRegion(Margin, Margin, width, height))
    {
      // Wrapping uses a fixed number of columns; text starts on the top line of the area inside
      // the margins.
      int charCount = width / TinyFont.CharWidth;

      string text = string.Format("ERROR: {0}", error);
      int y = height - TinyFont.CharHeight;

      int index = 0;
      int end = text.Length;

      // Draw a line of text; ignoring blank lines caused by a newline then
      // just wrapping on the next line.
      bool noBreak = false;
      // noBreak marks a line that was cut at the column limit. If the next chunk starts with a
      // newline, that newline is skipped so no blank line appears. With 10 columns, "ERROR:
      // abc\nx" gives the lines "ERROR: abc" and "x".
      while (index < end)
      {
        int length = Math.Min(charCount, end - index);
        string substring = text.Substring(index, length);

        int breakIndex = substring.IndexOf('\n');
        if (breakIndex >= 0)
        {
          if (breakIndex == 0 && noBreak)
          {
            index += 1;
            noBreak = false;
            continue;
          }

          substring = substring.Substring(0, breakIndex);
          index += (breakIndex + 1);
          noBreak = false;
        }
        else
        {
          index += substring.Length;
          noBreak = true;
        }

        // Pad to out the line.
        substring += new string(' ', charCount - substring.Length + 1);
        region.Text(substring, 0, y, Color.red, Color.black);

        y -= TinyFont.CharHeight;
      }

      // Fill remaining lines with blank.
      string blank = new string(' ', charCount + 1);
      // The remaining lines down to y = 0 are blanked in black, so the error box covers the area.
      while (y >= 0)
      {
        region.Text(blank, 0, y, Color.red, Color.black);
        y -= TinyFont.CharHeight;
      }
    }
  }

  void DisplayTexture()
  {
    // GetTexture writes the dirty regions and uploads them before the quad is drawn.
    Texture2D t = Drawer.GetTexture();

    // Draw on screen using GL.
    if (TextureMaterial == null)
    {
      Shader shader = Shader.Find(ShaderName);
      if (shader == null)
      {
        Debug.LogError("Failed to find shader {0}", ShaderName.Quote());
      }
      TextureMaterial = new Material(shader);
      TextureMaterial.mainTexture = t;
    }

    TextureMaterial.SetPass(0);

    // Scale to keep constant screen percentage.
    float scaledHeight = Screen.height * GraphHeight;
    // With a 1080-pixel screen and GraphHeight 0.2, the graph area spans 216 pixels, so the scale
    // is 216/50 = 4.32, applied to the whole texture.
    float scale = scaledHeight / GraphPixelHeight;

    float w = Drawer.Width * scale;
    float h = Drawer.Height * scale;

    // With GraphX at 0 the quad is flush left and at 1 flush right. GraphTop fixes the top edge,
    // and the quad hangs down from it.
    int left = (int)((Screen.width - w) * GraphX);
    int bottom = (int)(Screen.height * GraphTop);

    GL.PushMatrix();
    GL.LoadPixelMatrix();
    GL.Begin(GL.QUADS);
    {
      GL.Color(new Color(1f, 1f, 1f, GraphAlpha));

      // LoadPixelMatrix puts the origin at the bottom-left, so texture v 0 maps to the lower edge
      // and the texture appears upright.
      GL.TexCoord2(0, 0);
      GL.Vertex3(left, bottom - h, 0);

      GL.TexCoord2(0, 1);
      GL.Vertex3(left, bottom, 0);

      GL.TexCoord2(1, 1);
      GL.Vertex3(left + w, bottom, 0);

      GL.TexCoord2(1, 0);
      GL.Vertex3(left + w, bottom - h, 0);
    }
    GL.End();
    GL.PopMatrix();
  }

  void UpdateGraph(bool periodChanged)
  {
    int historyCount = History.Count;

    // If the graph didn't get updated last frame, redraw the whole graph.
    if (historyCount > 1)
    {
      TSample lastSample = History[historyCount - 2];
      if (!lastSample.End.Equals(LastGraphTime))
      {
        RedrawGraph(GetMaxDuration());
        return;
      }
    }

    if (periodChanged)
    {
      TTime maxDuration = GetMaxDuration();
      if (!maxDuration.Equals(MaxDuration))
      {
        RedrawGraph(maxDuration);
        return;
      }
    }

    // Scroll graph if at end.
    if (LastGraphX >= (GraphWidth - 1))
    {
      // Shift graph left.
      Graph.Copy(1, 0, GraphWidth - 1, GraphPixelHeight + GraphTopPixels + GraphBottomPixels, 0, 0);
    }

    // Redraw new period boundaries.
    if (periodChanged)
    {
      // Clear previous period bars.
      for (int i = PreviousPeriodStartSample; i >= PeriodStartSample; i--)
      {
        int index = historyCount - i - 1;
        if (index >= 0)
        {
          DrawGraphMarkers(Graph, History[index], index, 0, GraphBottomPixels);
        }
      }

      // Draw new period bars.
      for (int i = PeriodStartSample; i > PeriodEndSample; i--)
      {
        int index = historyCount - i - 1;
        if (index >= 0)
        {
          DrawPeriodMarker(index);
        }
      }
    }

    if (historyCount > 0)
    {
      int x = historyCount - 1;

      TSample sample = History[x];

      DrawGraphLine(Graph, MaxDuration, sample, x, 0, GraphBottomPixels, false);
      DrawGraphMarkers(Graph, sample, x, 0, GraphBottomPixels);
      DrawPeriodMarker(x);

      LastGraphX = x;
      LastGraphTime = sample.End;
    }
  }

  void RedrawGraph(TTime maxDuration)
  {
    MaxDuration = maxDuration;

    // Column x shows History[x]. Columns past the history are cleared over the 50 graph rows only,
    // leaving the marker band and the top row as they are.
    for (int x = 0; x < GraphWidth; x++)
    {
      if (x >= History.Count)
      {
        Graph.Fill(new IntRect(x, GraphBottomPixels, 1, GraphPixelHeight), GraphBackground);
      }
      else
      {
        TSample sample = History[x];
        DrawGraphLine(Graph, MaxDuration, sample, x, 0, GraphBottomPixels);
        DrawGraphMarkers(Graph, sample, x, 0, GraphBottomPixels);
        DrawPeriodMarker(x);

        LastGraphX = x;
        LastGraphTime = sample.End;
      }
    }
  }

  /// <summary>
  /// Truncate samples and update the next and current start and end tick.
  /// </summary>
  bool UpdateTimings()
  {
    List<TSample> history = History;
    int count = history.Count;

    if (count <= 0)
    {
      return false;
    }

    TSample end = History.Last();
    // When the period ends, the pending samples go to DrawTimings. The period then spans the
    // newest PendingSamples.Count history entries, and the next period ends at the newest sample's
    // end.
    bool elapsed = end.HasElapsed(PeriodEnd, TimingsPeriod);
    if (elapsed)
    {
      DrawTimings(PendingSamples);

      PreviousPeriodStartSample = PeriodStartSample + 1;
      // With 5 pending samples, the period covers indices 4 to 0; PreviousPeriodStartSample keeps
      // the old start, shifted by one.
      PeriodStartSample = PendingSamples.Count - 1;
      PeriodEndSample = 0;

      PeriodEnd = end.End;
      PendingSamples.Clear();
    }
    else if (PeriodStartSample >= 0)
    {
      // Each new history frame without a period end pushes the newest sample one place further
      // back, so every index moves up by one.
      PreviousPeriodStartSample++;
      PeriodStartSample++;
      PeriodEndSample++;
    }

    return elapsed;
  }

  void DrawPeriodMarker(int x)
  {
    int period = GraphBottomPixels - 1;

    // The column is turned into an age, where 0 is the newest. The newest sample of the period
    // gets a 3-pixel tick in TextColour; the older ones get a single dim pixel in the band's top
    // row.
    int index = History.Count - x - 1;
    if (index == PeriodEndSample)
    {
      Graph.Blend(x, period, TextColour);
      Graph.Blend(x, period - 1, TextColour);
      Graph.Blend(x, period - 2, TextColour);
    }
    else if (index <= PeriodStartSample && index >= PeriodEndSample)
    {
      Graph.Blend(x, period, DisabledColour);
    }
  }

  IEnumerator EndOfFrame()
  {
    YieldInstruction yield = new WaitForEndOfFrame();

    while (true)
    {
      // The overlay is drawn after the frame has rendered, on the main thread, with the render
      // pass requested in Update already under way.
      yield return yield;

      if (ReportOnScreen)
      {
        UpdateScreen();
        ReportTextureTimings();
      }
    }
  }

  void ReportTextureTimings()
  {
    // The drawer's Last* statistics are cleared only after a frame that wrote pixels.
    int px = Drawer.LastUpdatedPixels;
    if (px <= 0)
    {
      return;
    }

    Drawer.Reset();
  }
}
