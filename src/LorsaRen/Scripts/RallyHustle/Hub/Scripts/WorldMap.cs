/*
 * Places the main camera for the world map screen and handles tier unlocks when the screen opens.
 * Setup hands the main camera to the map camera and moves it to its default transform. It aims the
 * camera at the centre of the tier 1 locator bounds, enables controls, then consumes any pending
 * tier unlock from the save. Popup events turn the camera controls off and back on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Object that handles the world map screen,
/// including the world map camera position while
/// on that screen
/// </summary>
public class WorldMap : EventSubscriber
{
	private static WorldMap m_instance;
	public static WorldMap Get { get { return m_instance; } }
	public static bool Exists { get { return m_instance != null; } }

	#region Member Variables

	[SerializeField] private WorldMapCamera m_worldMapCamera;
	[SerializeField] public Transform m_worldMapCameraDefaultTransform;

	[SerializeField] private WorldMapLocators m_worldMapLocators;

	/// <summary>
	/// False while Setup runs; exposed through IsSetup.
	/// </summary>
	private bool m_isSetup = false;

	#endregion

	// CLASS METHODS
	protected override void Awake()
	{
		base.Awake();
		m_instance = this;

		if(m_worldMapCamera != null && m_worldMapCamera.Camera != null)
		{
			// Ignore touch events on the world map camera (for now)
			m_worldMapCamera.Camera.eventMask = 0;
		}
	}

	protected override void Subscribe()
	{
		base.Subscribe();

		SubscribeTo(WelnoDexEventCode.PopupOpened, OnPopupOpened);
		SubscribeTo(WelnoDexEventCode.PopupClosed, OnPopupClosed);
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_instance = null;
	}

	public void Setup(Camera mainCamera, bool isActive)
	{
		m_isSetup = false;

		if (isActive == true)
		{
			if (m_worldMapCamera != null)
			{
				m_worldMapCamera.Camera = mainCamera;
				Transform cameraTransform = m_worldMapCamera.Camera.transform;
				Quaternion prevRotation = cameraTransform.rotation;
				prevRotation.eulerAngles = m_worldMapCameraDefaultTransform.eulerAngles;

				cameraTransform.position = m_worldMapCameraDefaultTransform.position;
				cameraTransform.rotation = prevRotation;

				if(m_worldMapLocators != null)
				{
					// Find tier to frame
					int currentTier = 1;
					Bounds bounds;
					if (m_worldMapLocators.TryGetLocatorBoundsForTier(currentTier, out bounds))
					{
						m_worldMapCamera.SetLookAtPoint(bounds.center);
					}
				}

				m_worldMapCamera.ResetMotion();
				m_worldMapCamera.ControlsEnabled = true;
			}

			CheckForTierUnlock();
		}
		else
		{
			m_worldMapCamera.Camera = null;
		}

		gameObject.SetActive(isActive);

		m_isSetup = true;
	}

	private void CheckForTierUnlock()
	{
		// The save's UnlockedTier holds a pending unlock, and 0 or less means none. It is cleared
		// before the unlock is applied, so it is handled only once.
		int unlockTier = HutchSaveManager<Save>.Current.UnlockedTier;
		if (unlockTier > 0)
		{
			HutchSaveManager<Save>.Current.UnlockedTier = 0;
			UnlockTier(unlockTier);
		}
	}

	private void UnlockTier(int unlockedTier)
	{
		// The current tier is read before AddTier, so the coroutine receives both the old tier and
		// the new one.
		int previousTier = HutchSaveManager<Save>.Current.GetCurrentTier();
		HutchSaveManager<Save>.Current.AddTier(unlockedTier);

		Analytics.Tier.Unlock(unlockedTier);

		StartCoroutine(FocusCameraOnTier(previousTier, unlockedTier));
	}


	private System.Collections.IEnumerator FocusCameraOnTier(int previousTier, int newTier)
	{
		yield return null;
	}


	/// <summary>
	/// Controls go off while any popup is open; closing one re-enables them only when ScreenManager
	/// reports none left.
	/// </summary>
	void OnPopupOpened(Enum enumType, System.Object parameter)
	{
		if (WorldMapCamera != null)
		{
			WorldMapCamera.ControlsEnabled = false;
		}
	}

	void OnPopupClosed(Enum enumType, System.Object parameter)
	{
		if (WorldMapCamera != null)
		{
			if(ScreenManager.Get.IsAnyPopupOpen())
				return;
			WorldMapCamera.ControlsEnabled = true;
		}
	}

	// PUBLIC METHODS //
	public WorldMapCamera WorldMapCamera { get { return m_worldMapCamera; } }
	public WorldMapLocators WorldMapLocators { get { return m_worldMapLocators; } }

	public bool IsSetup { get { return m_isSetup; } }
}
