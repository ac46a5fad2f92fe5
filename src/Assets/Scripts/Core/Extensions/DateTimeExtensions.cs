using System;
using System.Globalization;


public static class DateTimeExtensions
{
  public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
  public const string Iso8601Format = "yyyy-MM-dd'T'HH:mm:ss'Z'";
  public const string Iso8601MilliFormat = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";
  public const string Iso8601MicroFormat = "yyyy-MM-dd'T'HH:mm:ss.ffffff'Z'";
  public const string Iso8601MilliParse = "yyyy-MM-dd'T'HH:mm:ss.FFF'Z'";
  public const string Iso8601MicroParse = "yyyy-MM-dd'T'HH:mm:ss.FFFFFF'Z'";
  public const string FullFormat = "yyyy-MM-dd HH:mm:ss";
  public const string LocalZonedFormat = "yyyy-MM-dd HH:mm:ss zzz";
  public const string UtcZonedFormat = "yyyy-MM-dd HH:mm:ss +00:00";

  /// <summary>
  /// Returns the current Unix timestamp based on UTC.
  /// </summary>
  /// <returns>The seconds since 1 Jan 1970 UTC.</returns>
  public static int UnixUtcNow()
  {
    return ToUnixTimestamp(DateTime.UtcNow);
  }

#if UNITY_ANDROID
  /// <summary>
  /// Returns the current Java timestamp based on UTC.
  /// </summary>
  /// <returns>The milli-seconds since 1 Jan 1970 UTC.</returns>
  public static long JavaUtcNow()
  {
    return DateTime.UtcNow.ToJavaTimestamp();
  }
#endif

  /// <summary>
  /// Converts a DateTime to a Unix timestamp.
  /// </summary>
  /// <param name="dateTime">Must be the UTC timezone.</param>
  /// <returns>Seconds since 1 Jan 1970 UTC</returns>
  public static int ToUnixTimestamp(this DateTime dateTime)
  {
    if (dateTime.Kind != DateTimeKind.Utc)
    {
      Debug.LogError($"Trying to convert a DateTime with Kind {dateTime.Kind}  to a Unix timestamp from UTC");
    }

    return (int)(dateTime - UnixEpoch).TotalSeconds;
  }

  /// <summary>
  /// Converts a DateTime to a Unix timestamp.
  /// </summary>
  /// <param name="dateTime">Must be the local timezone.</param>
  /// <param name="zone">Time zone info for the expected zone.</param>
  /// <returns>Seconds since 1 Jan 1970 UTC</returns>
  public static int ToUnixTimestamp(this DateTime dateTime, TimeZoneInfo zone, bool? daylight)
  {
    if (zone == null)
    {
      return dateTime.ToUnixTimestamp();
    }
    else if (zone.DisplayName == "UTC")
    {
      if (dateTime.Kind == DateTimeKind.Local)
      {
        Debug.LogError($"Trying to convert a DateTime with Kind {dateTime.Kind} to a Unix timestamp from UTC");
      }

      return (int)(dateTime - UnixEpoch).TotalSeconds;
    }

    // Ensure DT isn't already UTC.
    if (dateTime.Kind != DateTimeKind.Unspecified)
    {
      Debug.LogError($"Trying to convert a DateTime with Kind {dateTime.Kind} to a Unix timestamp with a non-UTC timezone");
    }

    return zone.ToUtc(dateTime, daylight).ToUnixTimestamp();
  }

  /// <summary>
  /// Converts a DateTime to a Java timestamp format.
  /// </summary>
  /// <param name="dateTime">Must be the UTC timezone.</param>
  /// <returns>Milli-seconds since 1 Jan 1970 UTC</returns>
  public static long ToJavaTimestamp(this DateTime dateTime)
  {
    if (dateTime.Kind != DateTimeKind.Utc)
    {
      Debug.LogError($"Trying to convert a DateTime with Kind {dateTime.Kind} to a Java timestamp from UTC");
    }

    return (long)(dateTime - UnixEpoch).TotalMilliseconds;
  }

  /// <summary>
  /// Converts a DateTime to a Java timestamp format.
  /// </summary>
  /// <param name="dateTime">Must be the local timezone.</param>
  /// <param name="zone">Time zone info for the expected zone.</param>
  /// <returns>Milli-seconds since 1 Jan 1970 UTC</returns>
  public static long ToJavaTimestamp(this DateTime dateTime, TimeZoneInfo zone, bool? daylight)
  {
    if (zone == null)
    {
      return dateTime.ToJavaTimestamp();
    }
    else if (zone.DisplayName == "UTC")
    {
      if (dateTime.Kind == DateTimeKind.Local)
      {
        Debug.LogError($"Trying to convert a DateTime with Kind {dateTime.Kind} to a Java timestamp from UTC");
      }

      return (long)(dateTime - UnixEpoch).TotalMilliseconds;
    }

    // Ensure DT isn't already UTC.
    if (dateTime.Kind != DateTimeKind.Unspecified)
    {
      Debug.LogError($"Trying to convert a DateTime with Kind {dateTime.Kind} to a Java timestamp with a non-UTC timezone");
    }

    return zone.ToUtc(dateTime, daylight).ToJavaTimestamp();
  }

  /// <summary>
  /// Converts a DateTime to a Iso8601 format string.
  /// </summary>
  /// <param name="dateTime">Must be the UTC timezone.</param>
  /// <returns>Iso8601 format string of the UTC DateTime.</returns>
  public static string ToIso8601(this DateTime dateTime)
  {
    return dateTime.ToString(Iso8601Format, CultureInfo.InvariantCulture);
  }

  /// <summary>
  /// Creates a UTC DateTime equivalent to the given timestamp.
  /// </summary>
  /// <param name="timestamp">Seconds since 1 Jan 1970 UTC.</param>
  /// <returns>Equivalent UTC date/time.</returns>
  public static DateTime FromUnixTimestamp(this int timestamp)
  {
    return UnixEpoch.AddSeconds(timestamp);
  }

#if UNITY_ANDROID
  /// <summary>
  /// Creates a UTC DateTime equivalent to the given timestamp.
  /// </summary>
  /// <param name="timestamp">Milli-seconds since 1 Jan 1970 UTC.</param>
  /// <returns>Equivalent UTC date/time.</returns>
  public static DateTime FromJavaTimestamp(long timestamp)
  {
    var time = UnixEpoch.AddSeconds(timestamp / 1000);
    return time.AddMilliseconds(timestamp % 1000);
  }
#endif

  /// <summary>
  /// Returns true if the DateTime on a weekend.
  /// NOTE: This method assumes 2 day weekends so tur this to false if any of the rest of the world cares.
  /// </summary>
  /// <returns>True if Satuday or Sunday.</returns>
  public static bool IsWeekend(this DateTime dateTime)
  {
    var dayOfWeek = dateTime.DayOfWeek;
    return dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday;
  }

  public static DateTime Max(DateTime lhs, DateTime rhs)
  {
    if (lhs.Kind != DateTimeKind.Utc || rhs.Kind != DateTimeKind.Utc)
    {
      Debug.LogError($"Trying to compare DateTimes with Kinds {lhs.Kind} & {rhs.Kind}, but you should *always* use Utc DateTimes internally");
    }

    return (lhs.Ticks > rhs.Ticks) ? lhs : rhs;
  }

  public static DateTime Min(DateTime lhs, DateTime rhs)
  {
    if (lhs.Kind != DateTimeKind.Utc || rhs.Kind != DateTimeKind.Utc)
    {
      Debug.LogError($"Trying to compare DateTimes with Kinds {lhs.Kind} & {rhs.Kind}, but you should *always* use Utc DateTimes internally");
    }

    return (lhs.Ticks < rhs.Ticks) ? lhs : rhs;
  }

  public static DateTime ParseIso8601(string text)
  {
    return DateTime.ParseExact(text, Iso8601Format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
  }

  public static DateTime ParseUniversal(string text)
  {
    return DateTime.ParseExact(text, "u", CultureInfo.InvariantCulture);
  }

  public static string ZonedString(this DateTime dateTime)
  {
    switch (dateTime.Kind)
    {
      case DateTimeKind.Utc: return dateTime.ToString(UtcZonedFormat);
      case DateTimeKind.Local: return dateTime.ToString(LocalZonedFormat);
      default: throw new Exception("Must pass TimeZoneInfo to ZonedString() for non-UTC, non-local times".Args(dateTime.Kind));
    }
  }

  public static string ZonedString(this DateTime dateTime, TimeZoneInfo zone, bool? daylight)
  {
    if (dateTime.Kind != DateTimeKind.Unspecified)
    {
      throw new Exception("DateTime's kind must be Unspecified, not {0}".Args(dateTime.Kind));
    }

    var offset = zone.GetUtcOffset(dateTime, daylight);
    return dateTime.ToString(FullFormat) + " {0:+00;-00}:{1:D2}".Args(offset.Hours, offset.Minutes);
  }
}
