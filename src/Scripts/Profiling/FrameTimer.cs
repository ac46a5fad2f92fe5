/*
 * Records per-frame profiling timings for Unity's callback phases and for custom code sections
 * into a fixed-size rolling history, all held in static state shared by every instance. Each Unity
 * callback on a subclass invokes Record with its phase. StartPhase spots a new frame from
 * Time.frameCount, closes the previous FrameTiming, pushes it into History through AddFrame and
 * reuses the evicted object for the new frame. StopPhase closes the most recently started phase,
 * and StartCustom and StopCustom bracket sections inside a frame that has already begun. All ticks
 * come from one Stopwatch that pauses with the application.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Resources=UnityEngine.Resources;
using Stopwatch=System.Diagnostics.Stopwatch;

public abstract class FrameTimer : MonoBehaviour
{
    /// <summary>
    /// When true at Awake, the current frame becomes CreationFrame, so that frame and every earlier
    /// one are ignored by all the recording methods.
    /// </summary>
    public static bool Creating;

    /// <summary>Make this more than 1 to allow for any startup stuff in the first frame, which isn't every representative.</summary>
    static int CreationFrame;

    /// <summary>Frame number of <see cref="Timings"/>.</summary>
    static int Frame;

    /// <summary>Timing when the previous frame was started.</summary>
    static long PreviousStart;

    /// <summary>Last phase started.</summary>
    static FramePhase Phase;

    /// <summary>Timings received for the current frame.</summary>
    static FrameTiming Timings;

    /// <summary>Use a high resolution stopwatch to get timings.</summary>
    static Stopwatch Timer = Stopwatch.StartNew();

    /// <summary>The number of collections when the last frame's timings were recorded.</summary>
    static int PreviousCollectionCount = GC.CollectionCount(2);

    /// <summary>
    /// Not assigned in this class, yet every Unity callback below invokes Record, so it must be set
    /// before the first FixedUpdate or Update.
    /// </summary>
    protected Action<FramePhase> Record, ReversedRecord;

    /// <summary>
    /// Static, so every constructed instance replaces the shared history with a fresh list of
    /// MaxFrames blank entries.
    /// </summary>
    public static List<FrameTiming> History { get; private set; }

    public static long MaxFrameDuration { get; private set; }
    public static int CustomCount { get; private set; }

    public const int MaxFrames = 150;

    /// <summary>Pre-allocate these assuming that we are targeting 60fps.</summary>
    public FrameTimer()
    {
        // The list is filled to MaxFrames up front, so AddFrame can always take an entry out and
        // AverageFrameDuration can always read the last one.
        History = new List<FrameTiming>(MaxFrames);
        for (int i = 0; i < MaxFrames; i++)
        {
            History.Add(new FrameTiming());
        }

        MaxFrameDuration = 0;
    }

    /// <summary>
    /// For profilers which have customisable timings, this returns an id for unused timing.
    /// </summary>
    public static int NextCustomId()
    {
        // Ids run 0, 1, 2 and so on and are never handed out twice. StartCustom stores the id, but
        // its return value is a slot index, not this id.
        int result = CustomCount;
        CustomCount++;
        return result;
    }

    protected static void StartPhase(FramePhase phase)
    {
        // Frame numbers drive frame boundaries. The first start call seen in a frame with a higher
        // number than Frame closes the old frame and opens the new one.
        int frame = Time.frameCount;

        // Be safe - throw away the first few frames, as they may be spurious.
        if (frame <= CreationFrame)
            return;

        long now = Timer.ElapsedTicks;

        // A new frame has started.
        if (frame > Frame)
        {
            // The very first recorded frame has nothing to close, so a FrameTiming is created only
            // once. After that, objects cycle through History.
            if (Timings == null)
            {
                Debug.Log(Topic.Profiler, "Creating FrameTiming object");
                Timings = new FrameTiming();
            }
            else
            {
                // The previous frame ends at the first phase start of the next frame, so frame
                // durations cover the whole gap between frames.
                Timings.End = now;
                Timings = AddFrame(Timings);
            }

            // Phase is reset to FixedUpdate so that the order check below treats each new frame as
            // starting from a clean sequence.
            Timings.Reset(frame, now);
            Frame = frame;
            Phase = FramePhase.FixedUpdate;
        }

        // FixedUpdate may repeat, but only while Phase is still FixedUpdate. Every other phase
        // must be exactly the next enum value after the last one started. A mismatch is only
        // warned about, and the timing is still stored.
        if ((phase == FramePhase.FixedUpdate && Phase != FramePhase.FixedUpdate) ||
            (phase != FramePhase.FixedUpdate && phase != Phase + 1))
        {
            Debug.LogWarning(Topic.Profiler, "Got unexpected start of {0} phase after {1}", phase.Quote(), Phase.Quote());
        }

        Phase = phase;

        // Store this timing.
        int index = Timings.PhaseCount++;

        // PhaseCount has already been incremented past the limit. StopPhase relies on this: it
        // sees an index at or beyond MaxPhaseTimings and skips without touching the array.
        if (index >= FrameTiming.MaxPhaseTimings)
        {
            Debug.LogWarning(Topic.Profiler, "Too many phase timings - got {0:N0}, but maximum is {1:N0}", index + 1, FrameTiming.MaxPhaseTimings);
            return;
        }

        Timings.Phases[index].Phase = Phase;
        Timings.Phases[index].Start = now;
        // End is cleared so that StopPhase can tell an open slot (End 0) from one already stopped.
        // A Start of 0 marks a slot that was never started.
        Timings.Phases[index].End = 0;
    }

    protected static void StopPhase(FramePhase phase)
    {
        if (Time.frameCount <= CreationFrame)
            return;

        // A mismatch is logged but not rejected, and the last-started slot is still the one
        // closed.
        if (phase != Phase)
        {
            Debug.LogError(Topic.Profiler, "Got stop for phase {0}, but was expecting stop for phase {1}", phase.Quote(), Phase.Quote());
        }

        // Most recently started phase is one we are stopping.  If it's been started and stopped already, we don't have a free phase slot to store this timing.
        int index = Timings.PhaseCount - 1;

        if (index >= FrameTiming.MaxPhaseTimings)
        {
            return;
        }

        long now = Timer.ElapsedTicks;
        long start = Timings.Phases[index].Start;
        long end = Timings.Phases[index].End;

        if (start == 0)
        {
            Debug.LogError(Topic.Profiler, "Stopping phase {0}, index {1} at {2:N0}, but it's not been started", phase, index, now);
        }
        else if (end != 0)
        {
            Debug.LogError(Topic.Profiler, "Stopping phase {0}, index {1} at {2:N0}, but it's already been stopped at {3:N0}", phase, index, now, end);
        }
        else if (now < start)
        {
            Debug.LogError(Topic.Profiler, "Stopping phase {0}, index {1} at {2:N0} before start at {3:N0}", phase, index, now, start);
        }
        else
        {
            Timings.Phases[index].End = now;
        }
    }

    /// <summary>
    /// Delegate type used by the five-argument TimeCall overload.
    /// </summary>
    public delegate void Action<T1, T2, T3, T4, T5>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);

    public static int StartCustom(int id)
    {
        int frame = Time.frameCount;

        // Be safe - throw away the first few frames, as they may be spurious.
        if (frame <= CreationFrame || Timings == null || frame > Frame)
            return -1;

        long now = Timer.ElapsedTicks;

        CustomTiming[] customTimings = Timings.Custom;
        // The count is incremented before the bound check. For example, the 51st call gets
        // customIndex 51, which exceeds 50, returns -1, and leaves CustomCount at 51.
        int customIndex = ++Timings.CustomCount;
        if (customIndex > FrameTiming.MaxCustomTimings)
        {
            Debug.LogWarning(Topic.Profiler, "Too many custom timings - got {0:N0}, but maximum is {1:N0}", customIndex, FrameTiming.MaxCustomTimings);
            return -1;
        }

        int index = customIndex - 1;
        customTimings[index].Id = id;
        customTimings[index].Start = now;
        customTimings[index].End = 0;
        return index;
    }

    public static void StopCustom(int index)
    {
        int frame = Time.frameCount;

        // Be safe - throw away the first few frames, as they may be spurious.
        if (frame <= CreationFrame || Timings == null || index < 0 || index >= FrameTiming.MaxCustomTimings)
            return;

        long now = Timer.ElapsedTicks;

        CustomTiming[] customTimings = Timings.Custom;

        int id = customTimings[index].Id;
        long start = customTimings[index].Start;
        long end = customTimings[index].End;

        if (start == 0)
        {
            Debug.LogError(Topic.Profiler, "Stopping custom timing {0}, index {1} at {2:N0}, but it's not been started", id, index, now);
        }
        else if (end != 0)
        {
            Debug.LogError(Topic.Profiler, "Stopping custom timing {0}, index {1} at {2:N0}, but it's already been stopped at {3:N0}", id, index, now, end);
        }
        else if (now < start)
        {
            Debug.LogError(Topic.Profiler, "Stopping custom timing {0}, index {1} at {2:N0} before start at {3:N0}", id, index, now, start);
        }
        else
        {
            customTimings[index].End = now;
        }
    }

    /// <summary>
    /// Returns elapsed Stopwatch ticks, not milliseconds. Pass the result to Milliseconds to format
    /// it.
    /// </summary>
    public static long TimeCall(Action function)
    {
        long then = Timer.ElapsedTicks;
        function();
        return Timer.ElapsedTicks - then;
    }

    public static long TimeCall<T1>(Action<T1> function, T1 arg1)
    {
        long then = Timer.ElapsedTicks;
        function(arg1);
        return Timer.ElapsedTicks - then;
    }

    public static long TimeCall<T1, T2>(Action<T1, T2> function, T1 arg1, T2 arg2)
    {
        long then = Timer.ElapsedTicks;
        function(arg1, arg2);
        return Timer.ElapsedTicks - then;
    }

    public static long TimeCall<T1, T2, T3>(Action<T1, T2, T3> function, T1 arg1, T2 arg2, T3 arg3)
    {
        long then = Timer.ElapsedTicks;
        function(arg1, arg2, arg3);
        return Timer.ElapsedTicks - then;
    }

    public static long TimeCall<T1, T2, T3, T4>(Action<T1, T2, T3, T4> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        long then = Timer.ElapsedTicks;
        function(arg1, arg2, arg3, arg4);
        return Timer.ElapsedTicks - then;
    }

    public static long TimeCall<T1, T2, T3, T4, T5>(Action<T1, T2, T3, T4, T5> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5)
    {
        long then = Timer.ElapsedTicks;
        function(arg1, arg2, arg3, arg4, arg5);
        return Timer.ElapsedTicks - then;
    }

    public static void AppendMilliseconds(CharArrayBuilder builder, long ticks, bool truncate = false)
    {
        // Ticks are converted to whole microseconds. With a Frequency of 10,000,000 the divisor is
        // 10, so 123,456 ticks gives 12,345 units, 12 ms and remainder 345, formatted as
        // "12.345ms".
        int units = (int)(ticks / (Stopwatch.Frequency / 1000000L));
        int milliseconds = units / 1000;

        // With truncate set, anything of 1000 ms or more collapses to a fixed-width marker.
        if (truncate && milliseconds > 999)
        {
            builder.Append(">999.99ms");
        }
        else
        {
            builder.Append(milliseconds, "N0");
            builder.Append('.');
            builder.Append(units % 1000, "D3");
            builder.Append("ms");
        }
    }

    public static string Milliseconds(long ticks, bool truncate = false)
    {
        var builder = new CharArrayBuilder(16);

        AppendMilliseconds(builder, ticks, truncate);

        return builder.ToString();
    }

    private static FrameTiming AddFrame(FrameTiming timings)
    {
        // The entry returned here is handed back to StartPhase, which resets it for the new frame,
        // so no FrameTiming is allocated per frame.
        FrameTiming remove = History.TakeFirst();

        long removeFrameDuration = remove.End - remove.Start;
        long timingsFrameDuration = timings.End - timings.Start;

        // The cached maximum is rescanned only when the evicted frame held it and the incoming
        // frame is shorter. For example, if a 20 ms maximum leaves and a 16 ms frame arrives, the
        // remaining history is scanned, then the 16 ms frame is compared in on the next line.
        if (removeFrameDuration == MaxFrameDuration && removeFrameDuration > timingsFrameDuration)
        {
            long max = 0;

            for (int i = 0, count = History.Count; i < count; i++)
            {
                FrameTiming history = History[i];

                long historyFrameDuration = history.End - history.Start;

                max = Math.Max(historyFrameDuration, max);
            }

            MaxFrameDuration = max;
        }

        MaxFrameDuration = Math.Max(timingsFrameDuration, MaxFrameDuration);

        int collectionCount = GC.CollectionCount(1);

        // Any change in the collection count since the last recorded frame marks this frame as one
        // in which a collection occurred.
        if (collectionCount != PreviousCollectionCount)
        {
            timings.GarbageCollection = true;
            PreviousCollectionCount = collectionCount;
        }

        History.Add(timings);

        return remove;
    }

    public static float AverageFrameDuration(float averagingPeriod = 0.5f)
    {
        // Walks back from the newest frame's End, one frame at a time, until at least
        // averagingPeriod seconds are spanned. It returns seconds per frame. For example, spanning
        // 0.5 s over 30 frames gives about 0.0167.
        int index = History.Count - 1;
        float elapsed = 0;
        int frames = 0;
        long end = History[index].End;

        while (index > 0 && elapsed < averagingPeriod)
        {
            --index;
            ++frames;
            long nextEnd = History[index].End;
            elapsed = (float)(end - nextEnd) / Stopwatch.Frequency;
        }

        // If the whole history spans less than averagingPeriod, such as early on while entries are
        // still blank, the result is 0 rather than a partial average.
        if (frames > 0 && elapsed >= averagingPeriod)
        {
            return elapsed / frames;
        }

        return 0;
    }

    void Awake()
    {
        Init();

        if (Creating)
        {
            CreationFrame = Time.frameCount;
        }
    }

    void FixedUpdate()
    {
        Record(FramePhase.FixedUpdate);
    }

    void Update()
    {
        Record(FramePhase.Update);
    }

    void LateUpdate()
    {
        Record(FramePhase.LateUpdate);
    }

    void OnPreCull()
    {
        Record(FramePhase.PreCull);
    }

    void OnPreRender()
    {
        Record(FramePhase.PreRender);
    }

    void OnPostRender()
    {
        Record(FramePhase.PostRender);
    }

    void OnApplicationPause(bool paused)
    {
        // Pause events arriving before the first frame are ignored.
        if (Time.frameCount == 0)
        {
            return;
        }

        // Stopping the shared Stopwatch keeps paused time out of every tick value, so the frame
        // spanning a pause does not inflate MaxFrameDuration.
        if (paused)
        {
            Timer.Stop();
        }
        else
        {
            Timer.Start();
        }
    }

    protected abstract void Init();
    protected abstract void SetGuiDepth();
}
