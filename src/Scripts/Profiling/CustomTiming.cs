/// <summary>Start and end (Stopwatch ticks) of a custom timing of a frame, by its id (FrameTimer.NextCustomId).</summary>
public struct CustomTiming
{
    public int Id;
    public long Start;
    public long End;
}
