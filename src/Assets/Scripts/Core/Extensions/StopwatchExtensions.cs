using System;
using System.Diagnostics;


/// <summary>
/// Stopwatch extensions to make performance logging easier.
/// </summary>
public static class StopwatchExtensions
{
  public static void Restart(this Stopwatch timer)
  {
    timer.Reset();
    timer.Start();
  }


  /// <summary>
  /// Gets the elapsed time in a human readable form... doesn't include Days (24 hour days presumed)
  /// </summary>
  /// <returns>String with appropriate time suffix</returns>
  public static String Elapsed(this Stopwatch timer)
  {
    return Time(timer.ElapsedTicks);
  }

  /// <summary>
  /// Gets the stopwatch ticks in a human readable form... doesn't include Days (24 hour days presumed)
  /// </summary>
  /// <param name="ticks">Stopwatch ticks.</param>
  /// <returns>String with appropriate time suffix</returns>
  public static String Time(long ticks)
  {
    if (ticks >= Stopwatch.Frequency * 60)
      return Minutes(ticks);

    if (ticks >= Stopwatch.Frequency)
      return Seconds(ticks);

    return Milliseconds(ticks);
  }


  public static String Minutes(long ticks)
  {
    var scale = Stopwatch.Frequency / 1000;   // i.e. ticks per ms

    var time = ticks / scale;       // in ms
    var seconds = time / 1000;

    var s = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
    return string.Format("{0:N0}m{1:D2}{2}{3:D3}s", seconds / 60, seconds % 60, s, time % 1000);
  }


  public static String Seconds(long ticks)
  {
    var scale = Stopwatch.Frequency / 1000;   // i.e. ticks per ms

    var time = ticks / scale;       // in ms

    var s = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
    return string.Format("{0:N0}{1}{2:D3}s", time / 1000, s, time % 1000);
  }


  public static String Milliseconds(long ticks)
  {
    var scale = Stopwatch.Frequency / 1000000;  // i.e. ticks per usec

    var us = ticks / scale;     // in usec

    var s = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
    return string.Format("{0:N0}{1}{2:D3}ms", us / 1000, s, us % 1000);
  }
}
