using System;
using UnityEngine;

/// <summary>
/// Drives a UI object's Animator by triggers, and says when the transition a trigger started has played
/// out: when the animator's state has run once, or at the next update when it has no controller to play.
/// </summary>
[RequireComponent(typeof(Animator))]
public class HutchAnimatedUI : MonoBehaviour
{
	private Animator m_animator;
	private Action m_onTransitionEnd;
	private bool m_triggerPending;

	private Animator Animator
	{
		get
		{
			if (m_animator == null)
			{
				m_animator = GetComponent<Animator>();
			}
			return m_animator;
		}
	}

	private void Update()
	{
		if (m_onTransitionEnd != null && (Animator.runtimeAnimatorController == null || (!m_triggerPending && !Animator.IsInTransition(0) && Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)))
		{
			Action onTransitionEnd = m_onTransitionEnd;
			m_onTransitionEnd = null;
			onTransitionEnd();
		}
		m_triggerPending = false;
	}

	public void SetTrigger(string trigger, Action onTransitionEnd = null)
	{
		WakeAnimator();
		Animator.SetTrigger(trigger);
		m_onTransitionEnd = onTransitionEnd;
		m_triggerPending = true;
	}

	public void ResetTrigger(string trigger)
	{
		Animator.ResetTrigger(trigger);
	}

	public void SetFloat(string parameter, float value)
	{
		Animator.SetFloat(parameter, value);
	}

	/// <summary>
	/// Jumps to the end of the state of that name.
	/// </summary>
	public void FastForward(string state)
	{
		WakeAnimator();
		Animator.Play(state, 0, 1f);
	}

	public void WakeAnimator()
	{
		enabled = true;
		Animator.enabled = true;
	}

	public void SleepAnimator()
	{
		Animator.enabled = false;
		enabled = m_onTransitionEnd != null;
	}
}
