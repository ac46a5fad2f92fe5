/*
 * Holds one frame's start and end ticks, phase timings and custom timings in fixed arrays of 50.
 * The objects are reused through Reset. The counts can grow past the array length, so readers must
 * clamp them.
 */
using System.Diagnostics;

/// <summary>Timings of each of the phases of a frame.</summary>
public class FrameTiming : IProfilerSample<long>
{
    public long End { get; set; }

    public const int MaxPhaseTimings = 50;
    public const int MaxCustomTimings = 50;

    public int Frame;
    public long Start;
    public PhaseTiming[] Phases = new PhaseTiming[MaxPhaseTimings];
    public int PhaseCount;
    public CustomTiming[] Custom = new CustomTiming[MaxCustomTimings];
    public int CustomCount;
    public bool GarbageCollection;

    public void Reset(int frame, long now)
    {
        Frame = frame;
        Start = now;
        PhaseCount = 0;
        CustomCount = 0;
        GarbageCollection = false;
        End = 0;
    }

    /// <summary>
    /// Compares End against previous plus seconds converted to ticks. With a Frequency of
    /// 10,000,000, seconds 0.5 means End must be at least previous + 5,000,000.
    /// </summary>
    public bool HasElapsed(long previous, float seconds)
    {
        return End >= previous + seconds * Stopwatch.Frequency;
    }
}
