/// <summary>A sample of a profiler's history, ending at a time in the profiler's own units.</summary>
public interface IProfilerSample<TTime>
{
    TTime End { get; set; }

    /// <summary>Whether this sample ends at least the given seconds after the previous time.</summary>
    bool HasElapsed(TTime previous, float seconds);
}
