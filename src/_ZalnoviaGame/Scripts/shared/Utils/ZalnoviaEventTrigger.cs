using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The UI framework's event trigger: the pointer events of EventTrigger, with its advanced settings.
/// </summary>
public class ZalnoviaEventTrigger : EventTrigger
{
	[Serializable]
	public class AdvancedSettings
	{
		public bool m_allowMultitouch = false;
	}

	[SerializeField]
	protected AdvancedSettings m_advanced = new AdvancedSettings();
}
