using System;
using System.Diagnostics;


public static class TimeSpanExtensions
{
  public static TimeSpan FromMilliseconds(double value)
  {
    var ticks = (long)(value * TimeSpan.TicksPerMillisecond);
    return TimeSpan.FromTicks(ticks);
  }

  /// <summary>
  /// Formats the given time span into a human readable format.
  /// </summary>
  /// <param name="time">The time.</param>
  /// <param name="includeMilliseconds">If set to <c>true</c> include milliseconds.</param>
  public static string Format(this TimeSpan time, bool includeMilliseconds = false)
  {
    if (time.Ticks < 0)
    {
      return "-" + new TimeSpan(-time.Ticks).Format(includeMilliseconds);
    }

    string yield = "{0:D2}:{1:D2}:{2:D2}".Args(time.Hours, time.Minutes, time.Seconds);

    if (includeMilliseconds)
    {
      yield += ".{0:D3}".Args(time.Milliseconds);
    }

    if (time.Days > 0)
    {
      return "{0}, {1}".Args(time.Days.Item("day"), yield);
    }

    return yield;
  }
}
