/*
 * Boots the game for a test race. Awake starts a coroutine that creates the Game if none exists,
 * waits frame by frame until it is initialised, then routes a GoToScreen event to the test race
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Object to handle auto-running a test race
/// Does nothing if we're not loading in from
/// the TestRaceScene
/// </summary>
public class TestRace : EventSubscriber
{
	#region Member Variables

	private static TestRace		m_instance;
	private bool				m_initialised;

	#endregion
	public static TestRace Get { get { return m_instance; } }
	public static bool Exists { get { return m_instance != null; } }

	protected override void Awake()
	{
		base.Awake();

		m_instance = this;
		StartCoroutine(Initialise());
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_instance = null;
	}

	private System.Collections.Generic.IEnumerator<YieldInstruction> Initialise()
	{
		m_initialised = false;

		if (Game.Exists == false)
		{
			Game.Create();
		}

		while (Game.Get.IsInitialised == false)
		{
			yield return null;
		}

		m_initialised = true;

		// One extra frame passes after initialisation before the screen change is requested.
		yield return null;

		EventRouter.Global.RouteEvent(WelnoDexEventCode.GoToScreen, ScreenNames.TestRaceScreen);
	}

	public bool IsInitialised { get { return m_initialised; } }
}
