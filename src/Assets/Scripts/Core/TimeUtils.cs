using System;

/// <summary>
/// The game's clock: the system time moved by a debug offset, so that timed features can be tried ahead of time.
/// </summary>
[DebuggableClass(DebugPanelFlags.StaticOnly)]
public static class TimeUtils
{
    [DebugEdit(null)]
    public static TimeSpan Offset { get; set; }

    public static DateTime UtcNow
    {
        get { return DateTime.UtcNow + Offset; }
    }

    public static DateTime Now
    {
        get { return UtcNow.ToLocalTime(); }
    }
}
