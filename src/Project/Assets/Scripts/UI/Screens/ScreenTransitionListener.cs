using UnityEngine;

/// <summary>
/// A part of a screen that follows the screen's opening and closing (HutchScreenBase's listeners).
/// </summary>
public class ScreenTransitionListener : MonoBehaviour, IScreenTransitionListener
{
	public virtual void RefreshContent(object payload)
	{
	}

	public virtual void OnWillTransitionIn()
	{
	}

	public virtual void OnHasTransitionedIn()
	{
	}

	public virtual void OnWillTransitionOut()
	{
	}

	public virtual void OnHasTransitionedOut()
	{
	}
}
