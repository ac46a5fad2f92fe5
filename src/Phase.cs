///
/// The phases of a frame that PhaseTracker keeps track of.
///
public enum Phase
{
	Unknown,
	FixedUpdate,
	Update,
	Coroutines,
	LateUpdate,
	EndOfFrame,
}
