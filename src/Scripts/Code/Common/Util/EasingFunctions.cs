/*
 * Maps linear progress t to eased progress with sine, cubic, exponential and fitted polynomial
 * curves; each InOut variant runs its In curve on the first half and its Out curve on the second,
 * each scaled into half the output range. Animate steps any curve against wall-clock time.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Func = System.Func<float, float>;

using UnityEngine;

/// <summary>
/// Static class containing ease functions for 'percentage progress of thing' to 'eased percentage progress of the thing.'
///
/// Each function takes in linear 't', a 0 to 1 value of progress, and yields an eased output value, clamped 0 to 1, unless noted.  Additional parameters are supplied as default-valued arguments that users are free to use as they would like.
/// </summary>
public static class EasingFunctions
{
	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	#region Linear

	public static float Linear(float t)
	{
		return t;
	}

	#endregion

	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	#region Sine

	public static float SineEaseIn(float t)
	{
		return 1 - Mathf.Cos(t * Mathf.PI * 0.5f);
	}

	public static float SineEaseOut(float t)
	{
		return Mathf.Sin(t * Mathf.PI * 0.5f);
	}

	public static float SineEaseInOut(float t)
	{
		// For t of 0, 0.5 and 1 this gives 0, 0.5 and 1.
		return (Mathf.Cos(t * Mathf.PI) - 1f) * -0.5f;
	}

	#endregion

	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	#region Cubic

	public static float CubicEaseIn(float t)
	{
		return t * t * t;
	}

	public static float CubicEaseOut(float t)
	{
		return (t - 1) * (t - 1) * (t - 1) + 1;
	}

	public static float CubicEaseInOut(float t)
	{
		// For t 0.25, CubicEaseIn(0.5) is 0.125, halved to 0.0625; for t 0.75, CubicEaseOut(0.5)
		// is 0.875, mapped to 0.9375.
		return (t < 0.5f) ?
			CubicEaseIn(t * 2f) * 0.5f :
			(CubicEaseOut((t - 0.5f) * 2f) * 0.5f + 0.5f);
	}

	#endregion

	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	#region Exponential

	public static float ExpoEaseIn(float t)
	{
		// Reaches 1 at t 1, but at t 0 gives 2^-10, about 0.001, rather than 0.
		return Mathf.Pow(2, 10 * (t - 1));
	}

	public static float ExpoEaseOut(float t)
	{
		return -Mathf.Pow(2, -10 * t) + 1;
	}

	public static float ExpoEaseInOut(float t)
	{
		return (t < 0.5f) ?
			ExpoEaseIn(t * 2f) * 0.5f :
			(ExpoEaseOut((t - 0.5f) * 2f) * 0.5f + 0.5f);
	}

	#endregion

	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	#region Other

	public static float BellCurve(float t)
	{
		// Peaks at 1 when t is 0.5 and is 0 at both t 0 and t 1.
		return (Mathf.Sin(2f * Mathf.PI * (t - 0.25f)) + 1f) / 2f;
	}

	#endregion

	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	#region Unknown

	public static float CameraCubicEaseIn(float t)
	{
		float tsquared = Mathf.Pow(t, 2);
		float tcubed = Mathf.Pow(t, 3);
		// The coefficients sum to 1, so t 1 gives 3.2 - 8.5 + 6.3 = 1.
		return 3.2f * tcubed * tsquared + -8.5f * tsquared * tsquared + 6.3f * tcubed;
	}

	public static float CameraCubicEaseOut(float t)
	{
		float tsquared = Mathf.Pow(t, 2);
		float tcubed = Mathf.Pow(t, 3);
		// t 1 gives 2.95 - 6.7 + 3.4 + 0.5 + 0.85 = 1, and t 0 gives 0.
		return 2.95f * tcubed * tsquared + -6.7f * tsquared * tsquared + 3.4f * tcubed + 0.5f * tsquared + 0.85f * t;
	}

	public static float CameraCubicEaseInOut(float t)
	{
		return (t < 0.5f) ?
			CameraCubicEaseIn(t * 2f) * 0.5f :
			(CameraCubicEaseOut((t - 0.5f) * 2f) * 0.5f + 0.5f);
	}

	#endregion

	//////////////////////////////////////////////////////////////////////////////////////////////////////////
	#region Utility

	public static IEnumerable<float> Animate(float duration, Func ease)
	{
		var ratio = 0f;
		// The stopwatch starts at the first MoveNext, not at the call, and runs on real time
		// unaffected by Time.timeScale.
		var time = Stopwatch.StartNew();
		var ticks = Stopwatch.Frequency * duration;
		do
		{
			yield return ease(ratio);
			ratio = (time.ElapsedTicks) / ticks;
		} while (ratio < 1);
		// The last value is a raw 1, not ease(1); a duration of 0 makes ratio infinite or NaN, so
		// only ease(0) and 1 are yielded.
		yield return 1;
	}

	#endregion
}
