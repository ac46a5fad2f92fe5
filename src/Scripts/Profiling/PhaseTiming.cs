/// <summary>Start and end (Stopwatch ticks) of one phase of a frame.</summary>
public struct PhaseTiming
{
    public FramePhase Phase;
    public long Start;
    public long End;
}
