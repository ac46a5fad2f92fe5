/*
 * Converts between UTC and a zone's wall-clock time by reading the zone's adjustment rules
 * directly, and reports the standard or daylight name. GetRule binary-searches for the rule that
 * covers a time. CheckRule then replays that rule's transitions to decide whether daylight
 * applies, and throws when the caller leaves daylight unspecified for a repeated or skipped wall
 * time. Zoned values use DateTimeKind.Unspecified and UTC values use DateTimeKind.Utc. The file
 * also holds self-checks in both directions around real transitions.
 */
using System;
using UnityEngine;

[HasUnitTests]
public static class TimeZoneInfoExtensions
{
	/// <summary>
	/// Thrown by CheckRule, when daylight is unspecified, for a wall time in the last DaylightDelta
	/// before daylight ends. That wall time occurs twice.
	/// </summary>
	public class AmbiguousTime : ArgumentException
	{
		public AmbiguousTime(string parameter, string format, params object[] args) : base (StringExtensions.Args(format, args), parameter)
		{
		}
	}

	/// <summary>
	/// Thrown by CheckRule, when daylight is unspecified, for a wall time in the DaylightDelta gap
	/// just after daylight starts. That wall time never occurs.
	/// </summary>
	public class InvalidTime : ArgumentException
	{
		public InvalidTime(string parameter, string format, params object[] args) : base (StringExtensions.Args(format, args), parameter)
		{
		}
	}

	public static DateTime FromUnixTimestamp(this TimeZoneInfo zone, int timestamp, out bool daylight)
	{
		return ToZoned(zone, DateTimeExtensions.FromUnixTimestamp(timestamp), out daylight);
	}

	public static TimeSpan GetUtcOffset(this TimeZoneInfo zone, DateTime zonedDateTime, bool? isDaylight)
	{
		Debug.AssertEqual(zonedDateTime.Kind, DateTimeKind.Unspecified);
		var rule = zone.GetRule(zonedDateTime);
		// With no rule covering the time, the base offset applies. A null isDaylight lets
		// CheckRule throw for a gap or overlap time.
		var daylight = rule != null && zone.CheckRule(rule, zonedDateTime, isDaylight);
		return !daylight ? zone.BaseUtcOffset : zone.BaseUtcOffset + rule.DaylightDelta;
	}

	public static string GetName(this TimeZoneInfo zone, DateTime dateTime)
	{
		// Utc values are converted first, so the daylight flag is known. Unspecified values pass
		// null and may throw. Local falls through to the exception.
		switch (dateTime.Kind)
		{
			case DateTimeKind.Utc:
			{
				var daylight = false;
				var zoned = zone.ToZoned(dateTime, out daylight);
				return zone.GetName(zoned, daylight);
			}
			case DateTimeKind.Unspecified:
				return zone.GetName(dateTime, null);
		}
		throw new ArgumentException("dateTime has a kind of " + dateTime.Kind +", which doesn't make sense");
	}

	public static string GetName(this TimeZoneInfo zone, DateTime zonedDateTime, bool? isDaylight)
	{
		var rule = zone.GetRule(zonedDateTime);
		var daylight = rule != null && zone.CheckRule(rule, zonedDateTime, isDaylight);
		return !daylight ? zone.StandardName : zone.DaylightName;
	}

	public static DateTime ToZoned(this TimeZoneInfo zone, DateTime utcDateTime, out bool daylight)
	{
		if (utcDateTime.Kind != DateTimeKind.Utc)
		{
			throw new Exception("Original DateTime has Kind " + utcDateTime.Kind + ", not UTC");
		}

		// Assume standard time first: UTC plus the base offset. That wall time is then tested as
		// standard-clock time, with isDaylight set to false.
		var zonedDateTime = new DateTime(utcDateTime.Ticks + zone.BaseUtcOffset.Ticks, DateTimeKind.Unspecified);
		var rule = zone.GetRule(zonedDateTime);
		if (rule != null)
		{
			var check = zone.CheckRule(rule, zonedDateTime, false);
			if (check)
			{
				daylight = true;
				// Example with base offset 0, a one-hour delta and a start transition at 01:00.
				// UTC 01:00 gives 01:00, that transition counts as passed, and the result is 02:00
				// with daylight set.
				return zonedDateTime.AddTicks(rule.DaylightDelta.Ticks);
			}
		}

		daylight = false;
		return zonedDateTime;
	}

	public static DateTime ToUtc(this TimeZoneInfo zone, DateTime zonedDateTime, bool? isDaylight)
	{
		if (zonedDateTime.Kind != DateTimeKind.Unspecified)
		{
			throw new Exception("Original DateTime has Kind " + zonedDateTime.Kind + ", not Unspecified");
		}

		var rule = zone.GetRule(zonedDateTime);
		// ticks is the total offset from UTC, and it is subtracted below. For a +05:30 zone
		// without daylight, 17:30 wall time gives 12:00 UTC.
		long ticks = zone.BaseUtcOffset.Ticks;

		if (rule != null && zone.CheckRule(rule, zonedDateTime, isDaylight))
		{
			ticks += rule.DaylightDelta.Ticks;
		}

		return new DateTime(zonedDateTime.Ticks - ticks, DateTimeKind.Utc);
	}

	private static TimeZoneInfo.AdjustmentRule GetRule(this TimeZoneInfo zone, DateTime dateTime)
	{
		var rules = zone.GetAdjustmentRules();

		var n = rules.Length;
		// Binary search over 1-based positions in a rules array that must be ordered by date.
		// Positions past n count as too high. For n = 5, if NextPowerOfTwo(6) is 8, start is 4 and
		// delta is 2. A rule ending before dateTime moves start to 6, which steps back to 5, and a
		// miss once delta reaches 0 returns null.
		var start = Int32Extensions.NextPowerOfTwo(n + 1) >> 1;
		var delta = start >> 1;

		while (true)
		{
			if (start == 0 || start > n)
			{
				start -= delta;
			}
			else
			{
				var rule = rules[start - 1];
				if (rule.DateStart > dateTime)
				{
					start -= delta;
				}
				else if (rule.DateEnd < dateTime)
				{
					start += delta;
				}
				else
				{
					return rule;
				}
			}

			if (delta == 0)
			{
				return null;
			}

			delta >>= 1;
		}
	}

	private static bool CheckRule(this TimeZoneInfo zone, TimeZoneInfo.AdjustmentRule rule, DateTime dateTime, bool? isDaylight)
	{
		Debug.AssertEqual(dateTime.Kind, DateTimeKind.Unspecified);

		// Replays transitions from DateStart, alternating between daylight start and daylight end,
		// until one lies after dateTime. The flag then holds the state in force at dateTime.
		var current = rule.DateStart;
		var daylight = false;

		while (current < rule.DateEnd)
		{
			var transition = !daylight ? rule.DaylightTransitionStart : rule.DaylightTransitionEnd;
			current = NextChange(current, transition);

			// With a known flag, each transition moves onto the caller's clock. Entering daylight
			// is delta later on a daylight clock, and leaving it is delta earlier on a standard
			// clock. No exception is raised in this case.
			if (isDaylight.HasValue)
			{
				if (isDaylight.Value)
				{
					if (!daylight)
					{
						current += rule.DaylightDelta;
					}
				}
				else if (daylight)
				{
					current -= rule.DaylightDelta;
				}
			}
			else if (current > dateTime)
			{
				// Overlap example: with daylight ending at 02:00 and a one-hour delta, 01:30 lies
				// 30 minutes before the change and throws.
				if (daylight && current - dateTime <= rule.DaylightDelta)
				{
					throw new AmbiguousTime("dateTime", "{0} is ambiguous in zone {1} - in crossover when daylight time ends", dateTime.ToString("yyyy-MM-dd HH:mm:ss"), zone.DisplayName.Quote());
				}
			}
			else if (!daylight && dateTime - current < rule.DaylightDelta)
			{
				// Gap example: dateTime is less than delta past a daylight start. With the change
				// at 01:00 and a one-hour delta, 01:30 throws.
				throw new InvalidTime("dateTime", "{0} is invalid in zone {1} - in gap when daylight time starts", dateTime.ToString("yyyy-MM-dd HH:mm:ss"), zone.DisplayName.Quote());
			}

			// Breaking here keeps the state from before this transition. Otherwise the transition
			// has passed and the state flips.
			if (current > dateTime)
			{
				break;
			}

			daylight = !daylight;
		}

		return daylight;
	}

	private static DateTime NextChange(DateTime current, TimeZoneInfo.TransitionTime transition)
	{
		if (transition.IsFixedDateRule)
		{
			var next = new DateTime(current.Year, transition.Month, transition.Day).AddTicks(transition.TimeOfDay.Ticks);
			// A fixed date that falls earlier than current in the same year is taken from the
			// following year.
			return next < current ? next.AddYears(1) : next;
		}

		throw new NotImplementedException("!transition.IsFixedDateRule");
	}

	/// <summary>
	/// Bundles a converted time, a zone name and a daylight flag, so a test compares all three as
	/// one value and prints them readably.
	/// </summary>
	private struct ZonedDateTime
	{
		public DateTime DateTime;
		public string   ZoneName;
		public bool     Daylight;

		public ZonedDateTime(DateTime dateTime, string zoneName, bool daylight)
		{
			this.DateTime = dateTime;
			this.ZoneName = zoneName;
			this.Daylight = daylight;
		}

		public override string ToString()
		{
			return "{0} {1} ({2})".Args(this.DateTime.ToString("yyyy-MM-dd HH:mm:ss"), this.ZoneName, !this.Daylight ? "standard" : "daylight");
		}
	}

	/// <summary>
	/// For each zone that changes clocks, the cases sit one second either side of both transitions,
	/// plus a gap time and an overlap time that must throw.
	/// </summary>
	private static void RunUnitTests()
	{
		// Simple daylight transition with clean edges, around UTC-midnight
		TestGood("Europe/London", "pre-daylight",  utc: new DateTime(2017, 3, 26, 00, 59, 59, DateTimeKind.Utc), zoned: new DateTime(2017, 3, 26, 00, 59, 59, DateTimeKind.Unspecified), name: "GMT", daylight: false);
		TestGood("Europe/London", "post-daylight", utc: new DateTime(2017, 3, 26, 01, 00, 00, DateTimeKind.Utc), zoned: new DateTime(2017, 3, 26, 02, 00, 00, DateTimeKind.Unspecified), name: "BST", daylight: true);
		TestBad<InvalidTime>("Europe/London", "invalid", zonedDateTime: new DateTime(2017, 3, 26, 01, 30, 00));

		TestGood("Europe/London", "pre-standard", utc: new DateTime(2017, 10, 29, 00, 59, 59, DateTimeKind.Utc), zoned: new DateTime(2017, 10, 29, 01, 59, 59, DateTimeKind.Unspecified), name: "BST", daylight: true);
		TestGood("Europe/London", "post-standard", utc: new DateTime(2017, 10, 29, 01, 00, 00, DateTimeKind.Utc), zoned: new DateTime(2017, 10, 29, 01, 00, 00, DateTimeKind.Unspecified), name: "GMT", daylight: false);
		TestBad<AmbiguousTime>("Europe/London", "ambiguous", zonedDateTime: new DateTime(2017, 10, 29, 01, 30, 00));

		// Fixed
		TestGood("Asia/Kolkata", "standard", utc: new DateTime(2017, 06, 06, 12, 00, 00, DateTimeKind.Utc), zoned: new DateTime(2017, 06, 06, 17, 30, 00, DateTimeKind.Unspecified), name: "IST", daylight: false);

		// Daylight transition with 30-minute offset, and not-on-the-hour crossover (i.e. throwing ambiguous-time into disarray)
		TestGood("Australia/Adelaide", "pre-daylight",  utc: new DateTime(2017, 09, 30, 16, 29, 59, DateTimeKind.Utc), zoned: new DateTime(2017, 10, 01, 01, 59, 59, DateTimeKind.Unspecified), name: "ACST", daylight: false);
		TestGood("Australia/Adelaide", "post-daylight", utc: new DateTime(2017, 09, 30, 16, 30, 00, DateTimeKind.Utc), zoned: new DateTime(2017, 10, 01, 03, 00, 00, DateTimeKind.Unspecified), name: "ACDT", daylight: true);
		TestBad<InvalidTime>("Australia/Adelaide", "invalid", zonedDateTime: new DateTime(2017, 10, 01, 02, 30, 00));

		TestGood("Australia/Adelaide", "pre-standard", utc: new DateTime(2018, 03, 31, 16, 29, 59, DateTimeKind.Utc), zoned: new DateTime(2018, 04, 01, 02, 59, 59, DateTimeKind.Unspecified), name: "ACDT", daylight: true);
		TestGood("Australia/Adelaide", "post-standard", utc: new DateTime(2018, 03, 31, 16, 30, 00, DateTimeKind.Utc), zoned: new DateTime(2018, 04, 01, 02, 00, 00, DateTimeKind.Unspecified), name: "ACST", daylight: false);
		TestBad<AmbiguousTime>("Australia/Adelaide", "ambiguous", zonedDateTime: new DateTime(2018, 04, 01, 02, 30, 00));
	}

	/// <summary>
	/// Checks both directions. UTC to zoned must give the expected wall time, name and flag. The
	/// zoned time, with its known flag, must map back to the same UTC.
	/// </summary>
	private static void TestGood(string zoneId, string testName, DateTime utc, DateTime zoned, string name, bool daylight)
	{
		var zone = TimeZoneInfo.FindSystemTimeZoneById(zoneId);

		var expected = new ZonedDateTime(zoned, name, daylight);
		using (var test = new UnitTest<ZonedDateTime>(expected, zoneId, testName, "UTC → {0}".Args(name)))
		{
			bool daylightActual;
			var zonedActual = zone.ToZoned(utc, out daylightActual);
			var nameActual = zone.GetName(zonedActual, daylightActual);
			Debug.AssertEqual(zonedActual.Kind, DateTimeKind.Unspecified);
			test.SetResult(new ZonedDateTime(zonedActual, nameActual, daylightActual));
		}

		using (var test = new UnitTest<DateTime>(utc, zoneId, testName, "{0} → UTC".Args(name)))
		{
			var utcActual = zone.ToUtc(zoned, daylight);
			Debug.AssertEqual(utcActual.Kind, DateTimeKind.Utc);
			test.SetResult(utcActual);
		}
	}

	private static void TestBad<TException>(string zoneId, string testName, DateTime zonedDateTime) where TException : Exception
	{
		var zone = TimeZoneInfo.FindSystemTimeZoneById(zoneId);
		// Passing null for isDaylight makes CheckRule find the gap or overlap itself.
		UnitTest.Exception<TException>(() => zone.ToUtc(zonedDateTime, null), zoneId, testName);
	}
}
