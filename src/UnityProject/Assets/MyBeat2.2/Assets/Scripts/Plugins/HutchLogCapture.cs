/*
 * Forwards HutchCore log events to Unity's Debug logging, tagged with a Topic. Start subscribes
 * four handlers; each skips messages flagged as already output. The text handlers split off a
 * topic prefix via ExtractTopic, while exceptions always go under Topic.Hutch.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public static class HutchLogCapture
{
	/// <summary>
	/// Each call adds another subscription, so calling it twice forwards every message twice.
	/// </summary>
	public static void Start()
	{
		HutchCore.LogEvent += OnHutchCoreLog;
		HutchCore.LogWarningEvent += OnHutchCoreLogWarning;
		HutchCore.LogErrorEvent += OnHutchCoreLogError;
		HutchCore.LogExceptionEvent += OnHutchCoreLogException;
	}

	static void OnHutchCoreLog (string sOutput, string[] channels, bool bWasOutput)
	{
		if (bWasOutput) return;

		Topic t = ExtractTopic(ref sOutput);
		Debug.Log(t, sOutput);
	}

	static void OnHutchCoreLogWarning(string sOutput, string[] channels, bool bWasOutput)
	{
		if (bWasOutput) return;

		Topic t = ExtractTopic(ref sOutput);
		Debug.LogWarning(t, sOutput);
	}

	static void OnHutchCoreLogError(string sOutput, string[] channels, bool bWasOutput)
	{
		if (bWasOutput) return;

		Topic t = ExtractTopic(ref sOutput);
		Debug.LogError(t, sOutput);
	}

	static void OnHutchCoreLogException(Exception exception, string[] channels, bool bWasOutput)
	{
		if (bWasOutput) return;

		Debug.LogException(Topic.Hutch, exception, string.Empty);
	}

	/// <summary>
	/// "HutchNet[High]: connected" gives groups HutchNet, [High] and connected; Singleline lets the
	/// last group span newlines.
	/// </summary>
	static readonly Regex LogTagRegex = new Regex(@"^(Hutch[A-Za-z\d_]+)((?:\[[A-Za-z\d_]+\])?)(?::| -)? (.*)$", RegexOptions.Singleline);

	static Topic ExtractTopic (ref string message)
	{
		Topic fallback = Topic.Hutch;
		Topic t = fallback;

		var m = LogTagRegex.Match(message);
		if (!m.Success) return fallback;

		var sTopic = m.Groups[1].Value;
		var quality = m.Groups[2].Value;
		var goodOutput = m.Groups[3].Value;

		// An unmatched or unparsable prefix leaves the message unchanged and falls back to
		// Topic.Hutch.
		if (!EnumUtils.TryParse(sTopic, out t)) return fallback;

		message = quality == string.Empty ? goodOutput : StringExtensions.Args("{0} {1}", quality, goodOutput);

		return t;
	}
}
