using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class FrameTimerReport : ProfilerReporter<FrameTiming, long>
{
#region Static stuff: singleton, custom timing

    /// <summary>
    /// The singleton instance of the CPU profiler.
    /// </summary>
    public static FrameTimerReport Instance
    {
        get; private set;
    }

    /// <summary>
    /// The id is cached in a static, so it is allocated once and survives this component being
    /// destroyed and recreated.
    /// </summary>
    private static int MyTimerId = -1;
    
    protected override bool SupportedPlatform => true;

    protected override int GraphWidth => 150;

    protected override List<FrameTiming> History => FrameTimer.History;

    protected override string Error => null;

    protected override int GetTimerId()
    {
        if (MyTimerId < 0)
        {
            MyTimerId = AddCustomTiming("CPU Timer", new Color(1f, 1f, 0.5f, 0.75f));
        }

        return MyTimerId;
    }

    /// <summary>
    /// Allocates a custom timing ID for use with FrameTimer.Start, FrameTimer.End and FrameTimer.Time
    /// </summary>
    /// <param name="name">The name of the custom timing</param>
    /// <param name="colour">The colour to use for this custom timing when drawing the profiler reports</param>
    /// <returns>The unique ID to use for FrameTimer.Start, FrameTimer.End, FrameTimer.Time</returns>
    public static int AddCustomTiming(string name, Color colour)
    {
        int id = FrameTimer.NextCustomId();
        // Names and colours are later looked up by custom id (CustomNames[i],
        // CustomColours[timing.Id]), so list position must match the id; allocating ids anywhere
        // else would put them out of step.
        CustomNames.Add(name);
        CustomColours.Add(colour);

        Debug.Log(Topic.Profiler, "Allocated custom ID {0} for {1}", id, name.Quote());

        return id;
    }

#endregion

    /// <summary>
    /// Ensure that the necessary components for frame timing are attached to the main
    /// camera and create the FrameTimerReport instance if it doesn't already exist.
    /// </summary>
    /// <returns>The FrameTimerReport instance, or null if it can't be created</returns>
    public static FrameTimerReport Create()
    {
        // Repeated calls return the existing instance with a warning instead of adding more
        // components.
        if (Instance != null)
        {
            Debug.LogWarning(Topic.Profiler, "FrameTimerReport already exists");
            return Instance;
        }

        Camera camera = Camera.main;
        // Callers must handle a null return when there is no main camera.
        if (camera == null) 
        {
            Debug.LogError(Topic.Profiler, "No main camera!");
            return null;
        }

        Debug.Log(Topic.Profiler, camera, "Ensuring FrameTimerStart & FrameTimerStop components are on the main camera");
        GameObject go = camera.gameObject;

        // Create the recorders while blocking instance creation
        FrameTimer.Creating = true;

        go.GetOrAddComponent<FrameTimerStart>();
        go.GetOrAddComponent<FrameTimerStop>();

        FrameTimer.Creating = false;

        // Then create the FrameTimerReport instance to mop up all of the samples
        Instance = go.GetOrAddComponent<FrameTimerReport>();
        // These are screen fractions; GraphX 0.99 puts this graph on the right, opposite
        // GpuProfiler's 0.01.
        Instance.GraphHeight = 0.19f;
        Instance.GraphX = 0.99f;
        Instance.GraphTop = 0.95f;

        return Instance;
    }

    private List<KeyValuePair<long, Color>> BarPartList;
    private Stack<KeyValuePair<long, Color>> OpenBars;
    private CharArrayBuilder Text, Subtext;

    protected override void Init()
    {
        // Per-frame drawing buffers are allocated once here and cleared on each use. Up to 50
        // custom timings each add at most one start entry and one end entry to BarPartList.
        BarPartList = new List<KeyValuePair<long, Color>>(101);
        OpenBars = new Stack<KeyValuePair<long, Color>>(10);
        Text = new CharArrayBuilder(100);
        Subtext = new CharArrayBuilder(50);
    }

    private void OnDestroy()
    {
        Debug.Log(Topic.Profiler, "FrameTimerReport is being destroyed");
        // Clearing the singleton lets a later Create build a fresh instance.
        Instance = null;
    }

    protected override int GetMetricsCount()
    {
        // Slot layout: 2*phase holds the phase itself, 2*phase+1 holds the "Unity" gap that
        // follows it, then custom timers follow at FramePhase.Count*2 + id. For example, 5 phases
        // and 2 custom timers give 12 slots. GetMetrics and ClearTotals must keep this order.
        return (int) FramePhase.Count * 2 + FrameTimer.CustomCount;
    }

    protected override List<ProfilerMetric> GetMetrics()
    {
        List<ProfilerMetric> metrics = new List<ProfilerMetric>();

        int numMetrics = (int) FramePhase.Count;
        for (int i = 0; i < numMetrics; i++)
        {
            // Hues are spread evenly over the phases. Each gap slot uses the same hue at half
            // brightness, so it sits visually next to its phase.
            var mainColour = ColourUtils.HsvToRgb((float) i / numMetrics, 1f, 1f);
            metrics.Add(new ProfilerMetric(((FramePhase) i).ToString(), mainColour, TextColour));

            var colour = ColourUtils.HsvToRgb((float) i / numMetrics, 1f, 0.5f);
            metrics.Add(new ProfilerMetric("Unity", colour, DisabledColour));
        }

        numMetrics = FrameTimer.CustomCount;
        for (int i = 0; i < numMetrics; i++)
        {
            metrics.Add(new ProfilerMetric(CustomNames[i], CustomColours[i], TextColour));
        }

        return metrics;
    }

    /// <summary>
    /// Since we keep our own history there's nothing to update here.
    /// </summary>
    protected override bool UpdateHistory()
    {
        return true;
    }

    /// <summary>
    /// Dump the given time info to Unity's console (probably at verbose/debug level)
    /// </summary>
    /// <param name="frameTimes">The timing info to dump</param>
    protected override void DumpTimings(FrameTiming frameTimes)
    {
        long totalFrameDuration = frameTimes.End - frameTimes.Start;
        string frameTime = FrameTimer.Milliseconds(totalFrameDuration);
        // Example: a Frequency of 10,000,000 and a frame of 166,667 ticks give 60.00 fps. A
        // zero-length frame gives infinity rather than throwing, because this is float division.
        float framesPerSecond = (float) Stopwatch.Frequency / totalFrameDuration;

        List<string> allTimings = new List<string>{
            $"Frame {frameTimes.Frame:N0} took {frameTime} ({framesPerSecond:F2} fps) - timings:"
        };

        long start = frameTimes.Start;
        for (int i = 0; i < frameTimes.PhaseCount && i < FrameTiming.MaxPhaseTimings; i++)
        {
            PhaseTiming timing = frameTimes.Phases[i];
            FramePhase phase = timing.Phase;

            // Phases with both times zero were never recorded and are skipped without moving the
            // cursor.
            if (timing.Start == 0 && timing.End == 0) continue;

            // Any gap between the previous phase end (or the frame start) and this phase is
            // reported as "(unity)".
            if (timing.Start > start)
                allTimings.Add(TimingInfo("(unity)", timing.Start - start, totalFrameDuration));

            allTimings.Add(TimingInfo(phase.ToString(), timing.End - timing.Start, totalFrameDuration));
            start = timing.End;
        }
        // The time from the last phase end to the frame end is reported as a final "(unity)" line.
        allTimings.Add(TimingInfo("(unity)", frameTimes.End - start, totalFrameDuration));

        Debug.Log(Topic.Profiler, allTimings.Join('\n'));
    }

    private static string TimingInfo(string label, long duration, long frame)
    {
        // Example: 50,000 ticks of a 200,000-tick frame gives 25.00%.
        float proportion = (float) duration / frame * 100;
        string message = FrameTimer.Milliseconds(duration);
        return $"  {label}: {message} ({proportion:F2}% of frame)";
    }

    private void ClearTotals()
    {
        int expected = ((int) FramePhase.Count) * 2 + FrameTimer.CustomCount;
        // Arrays are reallocated only on first use or when the custom timer count has changed;
        // otherwise they are zeroed in place.
        if (CountTotals == null || CountTotals.Length != expected)
        {
            CountTotals = new float[expected];
            TimingTotals = new long[expected];
        }
        else
        {
            for (int i = 0; i < expected; i++)
            {
                CountTotals[i] = 0f;
                TimingTotals[i] = 0;
            }
        }
    }

    protected override void DrawTimings(List<FrameTiming> frameTimings)
    {
        ClearTotals();

        long frameTimeTotal;
        int lastFrame = frameTimings.Count;
        for (int f = 0; f < lastFrame; f++)
        {
            FrameTiming timings = frameTimings[f];

            // Despite its name, this is a cursor holding the end of the last closed phase; it
            // starts at the frame start.
            frameTimeTotal = timings.Start;

            int lastIndex = 0;
            PhaseTiming[] phases = timings.Phases;
            // At most 50 phases are read, and a zero start marks the end of the recorded ones.
            for (int i = 0, count = System.Math.Min(timings.PhaseCount, 50); i < count; i++)
            {
                long start = phases[i].Start;
                if (start == 0) break;

                long end = phases[i].End;
                int vote = (int) (phases[i].Phase) * 2;

                if (i > 0)
                {
                    // We've ended the previous phase and are starting a new one, this might not be seamless
                    TimingTotals[lastIndex + 1] += (start <= frameTimeTotal) ? 0 : start - frameTimeTotal;
                    CountTotals[lastIndex + 1]++;
                }

                if (start > end)
                {
                    // This is only logged; the negative duration is still added to the totals
                    // below.
                    Debug.LogError(Topic.Profiler, $"{phases[i].Phase}: start of {start:N0} is greater than end of {end:N0}");
                }

                TimingTotals[vote] += end - start;
                CountTotals[vote]++;

                // A phase whose end is still zero does not advance the cursor, so the next gap is
                // measured from the last end that was closed.
                if (end > 0)
                {
                    frameTimeTotal = end;
                    lastIndex = vote;
                }
            }
            // The tail of the frame goes to the last closed phase's Unity slot. If no phase
            // closed, lastIndex is still 0 and it lands in slot 1.
            TimingTotals[lastIndex + 1] += timings.End - frameTimeTotal;
            CountTotals[lastIndex + 1]++;

            // Custom timings

            CustomTiming[] customs = timings.Custom;
            int customStart = (int) FramePhase.Count * 2;

            for (int i = 0, count = System.Math.Min(timings.CustomCount, 50); i < count; i++)
            {
                long start = customs[i].Start;
                if (start == 0) break;

                // The Id must be below CustomCount, or this indexes past the totals arrays.
                int vote = customStart + customs[i].Id;

                // Counts are per occurrence, so a timer run several times a frame averages above
                // 1. The table shows ">=10" from 10 upward.
                CountTotals[vote]++;
                TimingTotals[vote] += customs[i].End - customs[i].Start;
            }
        }

        int totalFrames = frameTimings.Count;

        // This needs at least one frame; an empty list throws here.
        FrameTiming latest = frameTimings[totalFrames - 1];
        // The span runs from the first frame's start to the latest frame's end, so time between
        // frames is included. Example: 30 frames over 5,000,000 ticks give 166,666 ticks each.
        long frameDuration = latest.End - frameTimings[0].Start;

        for (int i = CountTotals.Length, j = 0; j < i; j++)
        {
            CountTotals[j] /= totalFrames;
            // The long totals are divided in integer arithmetic, so the remainders are truncated.
            TimingTotals[j] /= totalFrames;
        }
        frameDuration /= totalFrames;

        DrawTimings(CountTotals, TimingTotals, frameDuration, latest.Frame);
    }

    private void DrawTimings(float[] counts, long[] timings, long frameDuration, int frameNumber)
    {
        Text.Clear();
        Text.Append("Frame ", 0);
        Text.Append(frameNumber, "N0");
        TitleLeft(Text);

        Text.Clear();
        Subtext.Clear();
        FrameTimer.AppendMilliseconds(Subtext, frameDuration);
        Text.Append(Subtext, 9);
        Text.Append(" (", 0);
        Text.Append((float) Stopwatch.Frequency / frameDuration, "F2");
        Text.Append(" fps)", 0);
        TitleRight(Text);

        // Column x positions are in character widths: count at 0, time at 5, and percentage at 15.
        int secondX = TinyFont.CharWidth * 5;
        int thirdX = TinyFont.CharWidth * 15;

        for (int i = 0; i < timings.Length; i++)
        {
            int y = TimingsY(i);
            float count = counts[i];

            Text.Clear();
            if (count >= 10)
            {
                // A fixed four-character string keeps the count column narrow for large averages.
                Text.Append(">=10", 0);
            }
            else
            {
                Text.Append(count, "F2");
            }
            DrawNumber(Timings, 0, y, Text);

            long timing = timings[i];

            Text.Clear();
            Subtext.Clear();
            FrameTimer.AppendMilliseconds(Subtext, timing);
            Text.Append(Subtext, 9);
            DrawNumber(Timings, secondX, y, Text);

            Text.Clear();
            Subtext.Clear();
            Subtext.Append((float) timing / frameDuration * 100, "F2");
            Text.Append(Subtext, 5);
            Text.Append('%');
            DrawNumber(Timings, thirdX, y, Text);
        }
    }

    protected override long GetMaxDuration()
    {
        return FrameTimer.MaxFrameDuration;
    }

    /// <summary>
    /// Draws one 50-pixel column. Each pixel covers maxDuration/50 ticks and alternates between the
    /// phase colour (vote) and its gap colour (vote+1) as phase boundaries are crossed. Example: a
    /// maxDuration of 500,000 ticks gives 10,000 ticks per pixel.
    /// </summary>
    protected override void DrawGraphLine(PixelRegion pixels, long maxDuration, FrameTiming timings, int x, int xOffset, int yOffset, bool debug = false)
    {
        if (debug) Debug.Log(Topic.Profiler, "Frame {0:N0}: {1} - {2}", timings.Frame, timings.Start, timings.End);

        long startTime = timings.Start;
        long endTime = timings.End;
        long lastTime = startTime + maxDuration;
        long currentTime = startTime;

        long nextTime = startTime;

        PhaseTiming[] phaseMetrics = timings.Phases;
        int phaseTimingIndex = 0;
        int vote = 0;
        bool inPhase = true;

        Color color = new Color();

        for (int i = 0; i < 50; i++)
        {
            if (debug) Debug.Log(Topic.Profiler, "x, y = {0}, {1}", x, i);

            Color pixelColour = new Color();
            // Multiplying before dividing avoids accumulating truncation error across the 50
            // pixels.
            long pixelTop = startTime + maxDuration * (i + 1) / 50;

            long colourTime = currentTime;
            if (debug) Debug.Log(Topic.Profiler, "XXXX currentTime = {0}; nextTime = {1}; pixelTop = {2}; phaseTimingIndex = {3}; inPhase = {4}", colourTime, nextTime, pixelTop, phaseTimingIndex, inPhase);

            while (colourTime < pixelTop)
            {
                while (nextTime <= colourTime)
                {
                    if (inPhase)
                    {
                        // Once the phases run out, the rest of the column is background up to
                        // lastTime.
                        if (phaseTimingIndex >= 50 || phaseMetrics[phaseTimingIndex].Start == 0)
                        {
                            color = GraphBackground;
                            nextTime = lastTime;
                        }
                        else
                        {
                            vote = (int) phaseMetrics[phaseTimingIndex].Phase * 2;
                            color = Metrics[vote].GraphColour;
                            nextTime = phaseMetrics[phaseTimingIndex].End;
                            inPhase = false;
                        }
                    }
                    else //Not     inPhase
                    {
                        color = Metrics[vote + 1].GraphColour;
                        phaseTimingIndex++;
                        if (phaseTimingIndex >= 50)
                        {
                            nextTime = endTime;
                        }
                        else
                        {
                            long start = phaseMetrics[phaseTimingIndex].Start;
                            // After the last recorded phase, its gap colour runs on to the frame
                            // end.
                            nextTime = start == 0 ? endTime : start;
                        }
                        inPhase = true;
                    }
                }

                if (debug) Debug.Log(Topic.Profiler, "currentTime = {0}; nextTime = {1}; pixelTop = {2}; phaseTimingIndex = {3}; inPhase = {4}", colourTime, nextTime, pixelTop, phaseTimingIndex, inPhase);

                long maximum = System.Math.Min(nextTime, pixelTop);
                long dividend = maximum - colourTime;
                long divisor = maximum - currentTime;
                // The ratio of this segment's length to the length covered so far in the pixel
                // turns the chained Lerps into a length-weighted average. Example: a red first
                // half (proportion 1) then a blue second half (proportion 0.5) gives an even mix.
                float proportion = (float) dividend / divisor;
                if (debug) Debug.Log(Topic.Profiler, "proportion = {0}", proportion);

                pixelColour = Color.Lerp(pixelColour, color, proportion);
                colourTime = maximum;
            }

            pixels.Set(x + xOffset, i + yOffset, pixelColour);
            currentTime = pixelTop;
            if (debug) Debug.LogError(Topic.Profiler, "break");
        }

        long actualDuration = nextTime - startTime;
        // If the last boundary reached lies beyond maxDuration, a white pixel is drawn above the
        // column to mark an overrunning frame.
        Color markerColour = actualDuration <= maxDuration ? TextureBackground : Color.white;
        pixels.Set(x + xOffset, 50 + yOffset, markerColour);

        DrawCustomTimings(pixels, maxDuration, timings, x, xOffset, yOffset, false);
    }

    protected override void DrawGraphMarkers(PixelRegion pixels, FrameTiming timings, int x, int xOffset, int yOffset)
    {
        // Garbage-collection frames are flagged red in the rows below the graph.
        Color colour = timings.GarbageCollection ? Color.red : TextureBackground;
        for (int y = 0; y < yOffset; y++)
        {
            pixels.Set(x + xOffset, y, colour);
        }
    }

    /// <summary>
    /// Draw any active custom timers for the frame as a band below the main timing graph. To do so we use
    /// a stack of unclosed custom timers. As we encounter the start of a timer we push it on the stack and
    /// when we see the end we find it and pop it off.
    /// 
    /// First pass is to find all of the transitions in custom timing coverage as a nominal duration.
    /// Second pass is to fill in the colours for those transitions proportional to the max duration.
    /// 
    /// As a special case when the custom timings run past the max duration we draw white into the
    /// pixel above the band, the same colour the main graph uses for an overrunning frame.
    /// </summary>
    private void DrawCustomTimings(PixelRegion pixels, long maxDuration, FrameTiming timings, int x, int xOffset, int yOffset, bool debug = false)
    {
        BarPartList.Clear();
        OpenBars.Clear();

        CustomTiming[] customTimings = timings.Custom;
        int count = System.Math.Min(timings.CustomCount, 50);

        Color colour = Color.clear;

        // Push a open close pair for each custom timing
        for (int i = 0; i < count; i++)
        {
            CustomTiming timing = customTimings[i];

            long start = timing.Start;
            if (start == 0) break;

            // Finish any completed timings and get the last colour on the stack
            while (OpenBars.Count > 0)
            {
                KeyValuePair<long, Color> check = OpenBars.Peek();
                if (start > check.Key)
                {
                    if (debug) Debug.Log("Finishing {0} -> {1}", check.Key, check.Value);
                    // Each BarPartList entry is a time and the colour that applies from then on.
                    // An end entry carries the colour to restore, not the colour of the timer that
                    // ended.
                    BarPartList.Add(check);
                    colour = check.Value;
                    OpenBars.Pop();
                }
                else
                {
                    break;
                }
            }

            // This is the colour active just before this timer starts, which is what must show
            // again when it ends.
            Color super = colour;

            // Now add the start of the new custom timing
            colour = CustomColours[timing.Id];
            if (debug) Debug.Log("Starting {0} -> {1} ({2})", start, colour, FrameTimer.Milliseconds(timing.End - start));
            BarPartList.Add(new KeyValuePair<long, Color>(start, colour));

            // Now update the stack assuming this custom timing ends some time

            long end = timing.End;

            // Finish any completed timings and get the last colour on the stack
            while (OpenBars.Count > 0)
            {
                KeyValuePair<long, Color> check = OpenBars.Peek();
                // Pending ends earlier than this timer's end are dropped without an entry, and
                // their restore colour is inherited instead. An equal end stays on the stack.
                if (end > check.Key)
                {
                    if (debug) Debug.Log("Killing {0} -> {1}", check.Key, check.Value);
                    super  = check.Value;
                    OpenBars.Pop();
                }
                else
                {
                    break;
                }
            }

            // Push the open close pair for this timing onto the stack
            OpenBars.Push(new KeyValuePair<long, Color>(end, super));
        }

        // Finish off any remaining custom timings using the terminal colour
        while (OpenBars.Count > 0)
        {
            KeyValuePair<long, Color> check = OpenBars.Pop();
            if (debug) Debug.Log("Finalising {0} -> {1}", check.Key, check.Value);
            // Remaining ends pop in stack order, so the most recently pushed one is emitted first.
            BarPartList.Add(check);
        }

        // Draw the band of custom timings

        int numChanges = BarPartList.Count;
        long startTime = timings.Start;
        long finalTime = startTime + maxDuration;
        long currentTime = startTime;
        long moveTime = startTime;
        Color runningColour = Color.clear;
        int index = 0;
        bool done = false;

        for (int i = 0; i < 50; i++)
        {
            Color pixelColour = new Color();
            long nextTime = startTime + maxDuration * (i + 1) / 50;
            for (long cTime = currentTime; cTime < nextTime;)
            {
                while (moveTime <= cTime)
                {
                    if (index > 0)
                    {
                        KeyValuePair<long, Color> change = BarPartList[index - 1];
                        // The running colour takes the entry just passed. Before the first entry
                        // it stays clear.
                        runningColour = change.Value;
                    }

                    // Past the last entry, the colour of the final entry holds until finalTime,
                    // and the loop stops after this pixel.
                    if (index >= numChanges)
                    {
                        moveTime = finalTime;
                        done = true;
                        if (debug) Debug.Log("done: nextTime = {0}", moveTime);
                    }
                    else
                    {
                        KeyValuePair<long, Color> next = BarPartList[index];
                        moveTime = next.Key;
                    }
                    index++;
                }

                // Colourise this pixel

                long min = System.Math.Min(moveTime, nextTime);
                long divend = min - cTime;
                long divisor = min - currentTime;
                float proportion = (float) divend / divisor;

                pixelColour = Color.Lerp(pixelColour, runningColour, proportion);
                cTime = min;
            }
            if (debug) Debug.Log("({0}, {1}) => {2}", x, i, pixelColour);

            // Fully transparent pixels are skipped, and Blend (not Set) keeps the graph underneath
            // visible through the band.
            if (pixelColour.a > 0)
            {
                pixels.Blend(x + xOffset, i + yOffset, pixelColour);
            }

            currentTime = nextTime;

            if (done) break;
        }

        long actual = moveTime - startTime;
        // This is reached only when the pixel loop ended before all entries were consumed and the
        // next pending one lies past maxDuration.
        if (actual > maxDuration)
        {
            pixels.Set(x + xOffset, 50 + yOffset, Color.white);
        }
    }

#region Per-frame custom timing

    // Per-metric averages of time and count across the frames drawn
    private long[] TimingTotals;
    private float[] CountTotals;

    private static List<string> CustomNames = new List<string>();
    private static List<Color> CustomColours = new List<Color>();

#endregion
}
