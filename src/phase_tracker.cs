///
/// This keeps track of the current "Phase" of the frame
/// within the lifetime of the app.
///
public static class PhaseTracker
{
	/// <summary>
	/// Track current phases. Typically these
	/// values are set/unset in MonoBehaviours.
	/// </summary>
	public static Phase CurrentPhase { get; private set; }

	public static Phase LastPhase { get; private set; }

	/// <summary>
	/// Short marker string for the current phase.
	/// </summary>
	public static string CurrentMarker
	{
		get
		{
			switch (CurrentPhase)
			{
				case Phase.FixedUpdate:
					return "f";

				case Phase.Update:
					return "u";

				case Phase.Coroutines:
					return "c";

				case Phase.LateUpdate:
					return "l";

				case Phase.EndOfFrame:
					return "e";

				// Unknown gives an empty marker.
				default:
					return string.Empty;
			}
		}
	}

	/// <summary>
	/// Phases never nest: setting one requires that no phase is active, and Unknown cannot be set.
	/// </summary>
	public static void SetPhase(Phase phase)
	{
		Debug.AssertEqual(CurrentPhase, Phase.Unknown, "value");
		Debug.AssertNotEqual(phase, Phase.Unknown, "value");
		CurrentPhase = phase;
	}

	/// <summary>
	/// The active phase must be passed; ending it records it in LastPhase and returns to Unknown.
	/// </summary>
	public static void UnsetPhase(Phase phase)
	{
		Debug.AssertNotEqual(phase, Phase.Unknown, "value");
		Debug.AssertEqual(phase, CurrentPhase, "value");
		LastPhase = CurrentPhase;
		CurrentPhase = Phase.Unknown;
	}
}
