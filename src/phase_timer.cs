using System.Collections.Generic;

/// <summary>
/// Wrapper class around Unity method callbacks, which helps
/// track and time what happens in each frame.
/// Can
///    * Ignore calls based on per-phase switches.
///    * Avoid repeated string formatting when passing to the call timer.
/// </summary>
public static class PhaseTimer
{
	/// <summary>
	/// Member strings containing text names for methods.
	/// Manually kept up to date with names, unless some kind 
	/// of weaving is designed.
	/// </summary>
	public const string FixedUpdateName = "«FixedUpdate phase»";
	public const string UpdateName = "«Update phase»";
	public const string CoroutinesName = "«Coroutines phase»";
	public const string LateUpdateName = "«LateUpdate phase»";
	public const string EndOfFrameName = "«EndOfFrame phase»";
	
	/// <summary>
	/// Overall switch for the timer.
	/// </summary>
	public static bool Enabled = false;
	public static string CaptureName = null;

	public static bool TimeFixedUpdate = false;
	public static bool TimeUpdate = false;
	public static bool TimeCoroutines = false;
	public static bool TimeLateUpdate = false;
	public static bool TimeEndOfFrame = false;

	/// <summary>
	/// Start and stop methods for each of the timed phases.
	/// </summary>
	public static void FixedUpdateStart(string className)
	{
		// Push and Pop must see the same switch value. Turning it on between them makes Stop look
		// up a name never cached, which throws KeyNotFoundException. Turning it off between them
		// leaves a Push unpopped.
		if (PhaseTimer.TimeFixedUpdate)
		{
			CallTimer.Push(TimerName(className, "FixedUpdate", FixedUpdateNames));
		}
	}

	public static void FixedUpdateStop(string className)
	{
		if (PhaseTimer.TimeFixedUpdate)
		{
			// Only a className already passed to FixedUpdateStart is in this cache, so Stop must
			// follow a Start with the same name.
			CallTimer.Pop(FixedUpdateNames[className]);
		}
	}

	public static void UpdateStart(string className)
	{
		if (PhaseTimer.TimeUpdate)
		{
			CallTimer.Push(TimerName(className, "Update", UpdateNames));
		}
	}

	public static void UpdateStop(string className)
	{
		if (PhaseTimer.TimeUpdate)
		{
			CallTimer.Pop(UpdateNames[className]);
		}
	}

	public static void CoroutinesStart(string className)
	{
		if (PhaseTimer.TimeCoroutines)
		{
			CallTimer.Push(TimerName(className, "Coroutines", CoroutinesNames));
		}
	}

	public static void CoroutinesStop(string className)
	{
		if (PhaseTimer.TimeCoroutines)
		{
			CallTimer.Pop(CoroutinesNames[className]);
		}
	}

	public static void LateUpdateStart(string className)
	{
		if (PhaseTimer.TimeLateUpdate)
		{
			CallTimer.Push(TimerName(className, "LateUpdate", LateUpdateNames));
		}
	}

	public static void LateUpdateStop(string className)
	{
		if (PhaseTimer.TimeLateUpdate)
		{
			CallTimer.Pop(LateUpdateNames[className]);
		}
	}

	public static void EndOfFrameStart(string className)
	{
		if (PhaseTimer.TimeEndOfFrame)
		{
			CallTimer.Push(TimerName(className, "EndOfFrame", EndOfFrameNames));
		}
	}

	public static void EndOfFrameStop(string className)
	{
		if (PhaseTimer.TimeEndOfFrame)
		{
			CallTimer.Pop(EndOfFrameNames[className]);
		}
	}

	/// <summary>
	/// The key will be a string, e.g "MonoBehaviourName", so the value
	/// will be "MonoBehaviourName.FixedUpdate()" (or other phases) to be passed to CallTimer.
	/// 
	/// Cache the value in a dictionary so that we don't have to keep reallocating the value
	/// over and over.
	/// </summary>
	static Dictionary<string, string> FixedUpdateNames = new Dictionary<string, string>();
	static Dictionary<string, string> UpdateNames = new Dictionary<string, string>();
	static Dictionary<string, string> CoroutinesNames = new Dictionary<string, string>();
	static Dictionary<string, string> LateUpdateNames = new Dictionary<string, string>();
	static Dictionary<string, string> EndOfFrameNames = new Dictionary<string, string>();
	
	/// <summary>
	/// The cache key is the class name alone, so each cache must always get the same methodName;
	/// that is why every phase has its own dictionary. Entries are never removed, so each cache
	/// grows with the number of distinct class names.
	/// </summary>
	static string TimerName(string className, string methodName, Dictionary<string, string> cache)
	{
		string cachedString = null;
		if (!cache.TryGetValue(className, out cachedString))
		{
			// For example, "Player" with "Update" gives "Player.Update()". It is built once per
			// class name, and later calls reuse that string.
			string newString = StringExtensions.Args("{0}.{1}()", new object[] { className, methodName });
			cache[className] = newString;
			cachedString = newString;
		}

		return cachedString;
	}
}
