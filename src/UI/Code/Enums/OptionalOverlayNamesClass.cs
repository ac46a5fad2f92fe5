using System;
using UnityEngine;

/// <summary>
/// An overlay of a screen whose state the screen manages: opened or closed each time, or once.
/// </summary>
[Serializable]
public class OptionalOverlayNamesClass : OverlayNamesClass
{
	public enum StateName
	{
		None,
		Active,
		ActiveOneShot,
		Disabled,
		DisabledOneShot
	}

	[SerializeField]
	private StateName m_state;

	public StateName State
	{
		get { return m_state; }
		set { m_state = value; }
	}
}
