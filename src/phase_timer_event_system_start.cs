using UnityEngine;

/// <summary>
/// Use this component to attempt setting the appropriate script order
/// on the EventSystem.
/// 
/// Unfortunately built-in Unity components do not have
/// associated script order execution, so these helper components
/// are ordered around the EventSystem instead.
/// </summary>
[ScriptOrderExecuteBefore(typeof(UnityEngine.EventSystems.EventSystem))]
public class PhaseTimerEventSystemStart : MonoBehaviour
{
	/// <summary>
	/// Just stick it before any other Update event stuff.
	/// </summary>
	void Update()
	{
		// This runs before EventSystem's Update and the stop component runs after it, so the timed
		// span covers EventSystem's Update.
		PhaseTimer.UpdateStart("EventSystem");
	}
}

[ScriptOrderExecuteAfter(typeof(UnityEngine.EventSystems.EventSystem))]
public class PhaseTimerEventSystemStop : MonoBehaviour
{
	void Update()
	{
		// Same key as the start call, which cached the name.
		PhaseTimer.UpdateStop("EventSystem");
	}
}
