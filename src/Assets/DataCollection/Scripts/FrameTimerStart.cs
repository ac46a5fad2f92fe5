using System.Diagnostics;

/// <summary>
/// A coarse frame timer, not intended to be used in production builds.
///
/// FrameTimerStart runs before all other scripts and FrameTimerStop after them, recording the
/// start and end of each frame phase.
///
/// Uses `Stopwatch.Frequency`, which is to say, whatever the system clock returns in `QueryPerformanceFrequency()`.
/// That should be accurate to at least microsecond resolution.
/// </summary>
[ScriptOrder(-9999)]
public class FrameTimerStart : FrameTimer
{
    /// <summary>
    /// Record and ReversedRecord are swapped relative to FrameTimerStop, because this component
    /// runs at the opposite end of the frame.
    /// </summary>
    protected override void Init()
    {
        Record = StartPhase;
        ReversedRecord = StopPhase;
    }

    protected override void SetGuiDepth()
    {
        // This mirrors the -9999 script order, the opposite extreme from FrameTimerStop's 9999.
        UnityEngine.GUI.depth = -9999;
    }
}
