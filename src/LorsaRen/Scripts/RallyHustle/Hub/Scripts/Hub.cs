/*
 * Builds and manages the row of hero cars shown on the hub screen, and drives the hub camera that
 * looks at them. Setup, called with the main camera, first consumes any pending car unlock from
 * the save. It then creates a car object under m_carNode for each hero car in the save and places
 * the camera at its default transform. After setup, Update tweens the camera's look-at point each
 * frame between the selected car and the shop, customisation or upgrade preview targets. Global
 * car events keep the list in step with the save, and SelectHeroCar and the preview setters
 * restart the tween from the last look-at point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Object that handles the hub screen,
/// including the hub camera position while
/// on that screen
/// </summary>
public class Hub : EventSubscriber
{
	/// <summary>
	/// Registered in Awake and cleared in OnDestroy; a second Hub would overwrite it.
	/// </summary>
	private static Hub m_instance;
	public static Hub Get { get { return m_instance; } }
	public static bool Exists { get { return m_instance != null; } }
	#region Member Variables

	[SerializeField] public HubCamera m_hubCamera;
	[SerializeField] public Transform m_hubCameraDefaultTransform;

	[SerializeField] public Transform	m_carNode;

	/// <summary>
	/// Distance between hero car slots along m_carNode's local x axis; Awake also uses it to place
	/// the shop preview.
	/// </summary>
	[SerializeField] public float	m_carSpacing			= -10.0f;

	/// <summary>
	/// Passed to HubCamera.SetPosition together with the starting camera position in Setup.
	/// </summary>
	[SerializeField] private float m_carCameraTilt = 0;
	
	// Offset from car rig node
	[SerializeField] public Vector3	m_carCameraOffset;

	/// <summary>
	/// Local offset from the selected car's transform to the point the camera looks at when no
	/// preview is active.
	/// </summary>
	[SerializeField] public Vector3	m_carCameraLookOffset;
	/// <summary>
	/// Preview look offsets, chosen in UpdateCamera in the order shop, then customisation, then
	/// upgrade; their x and z are scaled by the camera yaw before use.
	/// </summary>
	[SerializeField] public Vector3	m_carShopPreviewCameraLookOffset;
	[SerializeField] public Vector3	m_carCustomisationPreviewCameraLookOffset;
	[SerializeField] public Vector3	m_carUpgradePreviewCameraLookOffset;

	/// <summary>
	/// Seconds for a full look-at tween; UpdateCamera divides frame time by it, so it must stay
	/// above zero.
	/// </summary>
	[SerializeField] public float	m_carCameraTweenDuration = 0.3f;

	/// <summary>
	/// False while Setup runs; Update skips camera work until it is true.
	/// </summary>
	private bool m_isSetup = false;
	#endregion

	/// <summary>
	/// Null until the first active Setup; OnCarAdded and OnCarCustomisationChanged ignore events
	/// while it is null.
	/// </summary>
	private List<HeroCarData> m_heroCars;
	/// <summary>
	/// Index into m_heroCars, not into the save's car list; SelectHeroCar maps it back to the
	/// save's CurrentCarIndex.
	/// </summary>
	private int m_selectedHeroCarIndex;

	/// <summary>
	/// Tween progress from 0 to 1; 1 means finished, and any lower value is advanced each frame.
	/// </summary>
	private float m_carCameraTweenTime;
	private Vector3 m_lastCarCameraLookAt;
	/// <summary>
	/// Start point of the current tween, copied from m_lastCarCameraLookAt whenever a tween
	/// restarts.
	/// </summary>
	private Vector3 m_carCameraTweenStartLookAt;

	private Vector3 m_carShopPreviewPosition;
	private bool m_carShopPreviewActive;
	private bool m_carCustomisationPreviewActive;
	private bool m_carUpgradePreviewActive;


	// CLASS METHODS
	protected override void Awake()
	{
		base.Awake();
		m_instance = this;

		if (m_hubCamera != null && m_hubCamera.Camera != null)
		{
			// Ignore touch events on the hub camera (for now)
			m_hubCamera.Camera.eventMask = 0;
		}

		// With the default spacing of -10 the shop preview sits at x = 7.5 in m_carNode's local
		// space, on the opposite side from the hero cars, whose x values are zero or negative.
		Vector3 carShopPosition = new Vector3(-m_carSpacing * 0.75f, 0, 0);
		m_carShopPreviewPosition = carShopPosition;
	}


	protected override void Subscribe()
	{
		base.Subscribe();

		SubscribeTo(WelnoDexEventCode.PopupOpened, OnPopupOpened);
		SubscribeTo(WelnoDexEventCode.PopupClosed, OnPopupClosed);

		SubscribeTo(GameEventCode.Car_Added, OnCarAdded);
		SubscribeTo(GameEventCode.Car_Removed, OnCarRemoved);
		SubscribeTo(GameEventCode.Car_IsHeroCar, OnCarIsHeroCar);
		SubscribeTo(GameEventCode.Car_CustomisationVisualsChanged, OnCarCustomisationChanged);
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_instance = null;
	}


	private void Update()
	{
		if (m_isSetup == false)
		{
			return;
		}

		UpdateCamera();
	}


	public void Setup(Camera mainCamera, bool isActive)
	{
		m_isSetup = false;

		if (isActive == true)
		{
			// On the first activation the unlock check runs before the cars are built, so a newly
			// unlocked hero car is already in the save and, through CurrentCarIndex, becomes the
			// selected car.
			if (m_heroCars == null)
			{
				CheckForCarUnlock();
				CreateHeroCars();
			}
			else
			{
				// Later activations only append the newly unlocked car if it is a hero car, and
				// then select it.
				Save.CarSaveData savedCar = CheckForCarUnlock();
				if (savedCar != null && savedCar.IsHeroCar)
				{
					int heroCarIndex = m_heroCars.Count;
					HeroCarData heroCar = CreateHeroCar(savedCar, heroCarIndex);
					if (heroCar != null)
					{
						m_heroCars.Add(heroCar);
						SelectHeroCar(heroCarIndex);
					}
				}
			}


			if (m_hubCamera != null)
			{
				m_hubCamera.Camera = mainCamera;
				Transform cameraTransform = m_hubCamera.Camera.transform;
				Quaternion prevRotation = cameraTransform.rotation;
				// Copies the default transform's orientation onto the camera.
				prevRotation.eulerAngles = m_hubCameraDefaultTransform.eulerAngles;

				cameraTransform.position = m_hubCameraDefaultTransform.position;
				cameraTransform.rotation = prevRotation;

				// The look-at point and the camera position start directly on the selected car,
				// with no tween.
				m_hubCamera.Target.transform.position = m_lastCarCameraLookAt = GetHeroCarCameraLookAt(m_selectedHeroCarIndex);

				m_hubCamera.SetPosition(
					GetHeroCarCameraPos(m_selectedHeroCarIndex),
					m_carCameraTilt);

				m_hubCamera.ResetMotion();
				// Camera controls are only enabled when there is at least one hero car.
				if (m_heroCars.Count > 0)
				{
					m_hubCamera.ControlsEnabled = true;
				}
			}
			// Marks the tween as finished so UpdateCamera does not animate from an old start
			// point.
			m_carCameraTweenTime = 1.0f;
		}
		else
		{
			m_hubCamera.Camera = null;
		}

		// Deactivating the object also stops Update.
		gameObject.SetActive(isActive);

		m_isSetup = true;
	}


	/// <summary>
	/// Rebuilds the hero list in save order with consecutive indices; cars that fail to build take
	/// no index. Example: saved cars [A, B(hero), C(hero)] with CurrentCarIndex 2 give the hero
	/// list [B, C] and a selected index of 1.
	/// </summary>
	private void CreateHeroCars()
	{
		m_heroCars = new List<HeroCarData>();

		int currentCarIndex = HutchSaveManager<Save>.Current.CurrentCarIndex;
		var allCars = HutchSaveManager<Save>.Current.Cars;
		int allCarCount = allCars.Count;

		int heroCarIndex = 0;
		for(int i = 0; i < allCarCount; ++i)
		{
			Save.CarSaveData savedCar = allCars[i];
			if (savedCar.IsHeroCar)
			{
				HeroCarData heroCar = CreateHeroCar(savedCar, heroCarIndex);
				if (heroCar != null)
				{
					if (i == currentCarIndex)
					{
						m_selectedHeroCarIndex = heroCarIndex;
						heroCar.CarController.Visuals.SetLayer(LayerMask.NameToLayer("FrontendCar"));
					}
					m_heroCars.Add(heroCar);
					heroCarIndex++;
				}
			}
		}
	}


	private HeroCarData CreateHeroCar(Save.CarSaveData savedCar, int heroCarIndex)
	{
		// Looks up the static car data by its type GUID and returns null if it is unknown. The
		// first variant is the default; it is replaced by the customisation's variant when the
		// save entry has one.
		CarData carData = CarDatabase.GetByGuid(savedCar.CarDataGuid);
		if (carData != null)
		{
			CarVariant variant = carData.Variants[0];

			CarCustomisation customisation = Game.Get.CarCustomisations.GetCustomisation(savedCar.ID);
			if (customisation != null)
			{
				variant = customisation.Variant();
			}

			// Works out to heroCarIndex * 0.5 * m_carSpacing; with a spacing of -10, index 0 sits
			// at x 0, index 1 at -5 and index 2 at -10.
			Vector3 localOffset = new Vector3((heroCarIndex - (heroCarIndex * 0.5f)) * m_carSpacing, 0, 0);

			CarController carController = CarController.Create(CarController.ePlayerType.Frontend, variant, ShaderLods.Lod, 0.0f, 0.0f, null, null, null, 0, 0, new CarData.CarStartData(), new CarController.CarTransformSettings(m_carNode, localOffset, Quaternion.identity), null);
			return new HeroCarData(carData, carController, savedCar);
		}

		return null;
	}


	/// <summary>
	/// Re-lays out the row with the same formula as CreateHeroCar, so the cars after a removed one
	/// each move down one slot.
	/// </summary>
	private void UpdateHeroCarPositions()
	{
		int heroCarCount = m_heroCars.Count;
		for(int i = 0; i < heroCarCount; ++i)
		{
			HeroCarData heroCar = m_heroCars[i];
			Vector3 localOffset = new Vector3((i - (i * 0.5f)) * m_carSpacing, 0, 0);
			heroCar.CarController.transform.localPosition = localOffset;
		}
	}

	/// <summary>
	/// Consumes the save's pending unlocked car GUID. The field is reset before the car is added,
	/// so the unlock is handled once even when the car data is unknown. A hero car becomes the
	/// current car, taking the last index of the save's car list; any other car shows a message
	/// popup instead. Returns the new save entry, or null when nothing was unlocked or the add
	/// failed.
	/// </summary>
	private Save.CarSaveData CheckForCarUnlock()
	{
		if (HutchSaveManager<Save>.Current.UnlockedCar.IsValid == true)
		{
			GUID unlockedCarGuid = HutchSaveManager<Save>.Current.UnlockedCar;
			CarData carData = CarDatabase.GetByGuid(unlockedCarGuid);
			HutchSaveManager<Save>.Current.UnlockedCar = new GUID(string.Empty);

			if (carData != null)
			{
				Analytics.Car.Unlock(carData);

				Save.CarSaveData savedCar = HutchSaveManager<Save>.Current.AddCar(carData);
				if (savedCar != null)
				{
					if (savedCar.IsHeroCar == true)
					{
						HutchSaveManager<Save>.Current.CurrentCarIndex = HutchSaveManager<Save>.Current.Cars.Count - 1;
					}
					else
					{
						MessagePopup.Data data = new MessagePopup.Data("NEW CAR", "You've unlocked a " + carData.DisplayName + "!");
						EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.MessagePopup, data });
					}

					return savedCar;
				}
			}
			else
			{
				Debug.LogError("Could not unlock unknown car: "+unlockedCarGuid.ToString());
			}
		}

		return null;
	}


	/// <summary>
	/// Each frame this advances the tween, picks the target look-at and interpolates to it from the
	/// tween start. It then shifts the camera by the same amount the target moved, so the camera
	/// keeps its offset from the target.
	/// </summary>
	private void UpdateCamera()
	{
		if (m_carCameraTweenTime != 1.0f)
		{
			// At 60 frames per second with a duration of 0.3, each frame adds about 0.056, so a
			// tween takes about 18 frames; Min clamps the last step to exactly 1.
			m_carCameraTweenTime = Mathf.Min(m_carCameraTweenTime + Time.deltaTime / m_carCameraTweenDuration, 1.0f);
		}

		// At 1 the Lerp below returns the target itself, so the look-at follows the car once the
		// tween ends.
		float easedTime = EasingFunctions.SineEaseInOut(m_carCameraTweenTime);
		Vector3 nextCarCameraLookAt = Vector3.zero;

		if (m_carShopPreviewActive == true || m_carCustomisationPreviewActive == true || m_carUpgradePreviewActive == true)
		{
			float degToRad = 0.0174532924f;
			Quaternion cameraRotation = m_hubCamera.Camera.transform.rotation;
			Vector3 cameraEulerAngles = cameraRotation.eulerAngles;
			// Converts the camera yaw from degrees to radians.
			float cameraYaw = degToRad * cameraEulerAngles.y;
			Vector3 lookOffset = Vector3.zero;
			if (m_carShopPreviewActive)
			{
				lookOffset = m_carShopPreviewCameraLookOffset;
			}
			else if (m_carCustomisationPreviewActive == true)
			{
				lookOffset = m_carCustomisationPreviewCameraLookOffset;
			}
			else
			{
				lookOffset = m_carUpgradePreviewCameraLookOffset;
			}

			// At yaw 0 the x offset is kept and z becomes 0; at yaw 90, x becomes about 0 and z is
			// kept.
			lookOffset.x *= Mathf.Cos(cameraYaw);
			lookOffset.z *= Mathf.Sin(cameraYaw);
			if (m_carShopPreviewActive)
			{
				Vector3 shopLookPosition = m_carShopPreviewPosition + lookOffset;
				// The shop position is in m_carNode's local space and is converted to world space;
				// the other previews look relative to the selected car's world position.
				nextCarCameraLookAt = m_carNode.transform.TransformPoint(shopLookPosition);
			}
			else
			{
				nextCarCameraLookAt = GetHeroCarPos(m_selectedHeroCarIndex) + lookOffset;
			}
		}
		else
		{
			nextCarCameraLookAt = GetHeroCarCameraLookAt(m_selectedHeroCarIndex);
		}

		Vector3 prevLookAt = m_hubCamera.Target.transform.position;
		m_lastCarCameraLookAt = Vector3.Lerp(m_carCameraTweenStartLookAt, nextCarCameraLookAt, easedTime);

		m_hubCamera.Target.transform.position = m_lastCarCameraLookAt;
		m_hubCamera.Camera.transform.position += (m_lastCarCameraLookAt - prevLookAt);
	}

	/// <summary>
	/// These three helpers fall back to m_carNode when the index is past the end, for example when
	/// there are no hero cars.
	/// </summary>
	private Vector3 GetHeroCarPos(int heroCarIndex)
	{
		if (heroCarIndex < m_heroCars.Count)
		{
			return m_heroCars[heroCarIndex].CarController.transform.position;
		}
		else
		{
			return m_carNode.transform.position;
		}
	}

	private Vector3 GetHeroCarCameraPos(int heroCarIndex)
	{
		if (heroCarIndex < m_heroCars.Count)
		{
			return m_heroCars[heroCarIndex].CarController.transform.TransformPoint(m_carCameraOffset);
		}
		else
		{
			return m_carNode.TransformPoint(m_carCameraOffset);
		}
	}

	private Vector3 GetHeroCarCameraLookAt(int heroCarIndex)
	{
		if (heroCarIndex < m_heroCars.Count)
		{
			return m_heroCars[heroCarIndex].CarController.transform.TransformPoint(m_carCameraLookOffset);
		}
		else
		{
			return m_carNode.TransformPoint(m_carCameraLookOffset);
		}
	}

	/// <summary>
	/// Controls go off when any popup opens and come back on only when ScreenManager reports that
	/// no popup is left open.
	/// </summary>
	void OnPopupOpened(Enum enumType, System.Object parameter)
	{
		if (m_hubCamera != null)
		{
			m_hubCamera.ControlsEnabled = false;
		}
	}

	void OnPopupClosed(Enum enumType, System.Object parameter)
	{
		if (m_hubCamera != null)
		{
			if (ScreenManager.Get.IsAnyPopupOpen())
				return;
			m_hubCamera.ControlsEnabled = true;
		}
	}

	/// <summary>
	/// Ignored before the first active Setup; otherwise the car is appended to the end of the row
	/// and selected.
	/// </summary>
	void OnCarAdded(Enum eventEnum, System.Object parameter)
	{
		Save.CarSaveData savedCar = parameter as Save.CarSaveData;
		if (savedCar == null)
		{
			Debug.LogError("Frontend.OnCarAdded expected to receive a Save.CarSaveData parameter!");
		}
		else if (savedCar.IsHeroCar == true && m_heroCars != null)
		{
			int heroCarIndex = m_heroCars.Count;
			HeroCarData heroCar = CreateHeroCar(savedCar, heroCarIndex);
			if (heroCar != null)
			{
				m_heroCars.Add(heroCar);
				SelectHeroCar(heroCarIndex);
			}
		}
	}


	void OnCarRemoved(Enum eventEnum, System.Object parameter)
	{
		Save.CarSaveData savedCar = parameter as Save.CarSaveData;
		if (savedCar == null)
		{
			Debug.LogError("Frontend.OnCarRemoved expected to receive a Save.CarSaveData parameter!");
		}
		else
		{
			// Matches by the car type GUID rather than the save entry ID, and removes only the
			// first match.
			int index = m_heroCars.FindIndex(delegate (HeroCarData heroCar) { return heroCar.CarData.Guid == savedCar.CarDataGuid; });
			if (index != -1)
			{
				HeroCarData heroCar = m_heroCars[index];
				GameObject.Destroy(heroCar.CarController.gameObject);
				m_heroCars.RemoveAt(index);

				UpdateHeroCarPositions();
				// Clamps the selection into range: with index 3 selected and 3 cars left it
				// becomes 2; with no cars left it becomes 0.
				m_selectedHeroCarIndex = Mathf.Max(0, Mathf.Min(m_selectedHeroCarIndex, m_heroCars.Count - 1));
			}
		}
	}


	void OnCarIsHeroCar(Enum eventEnum, System.Object parameter)
	{
		Save.CarSaveData savedCar = parameter as Save.CarSaveData;
		if (savedCar == null)
		{
			Debug.LogError("Frontend.OnCarIsHeroCar expected to receive a Save.CarSaveData parameter!");
		}
		else
		{
			// Matches by save entry reference. A car not yet in the row replaces the selected car
			// in place, reusing its slot index for the position. A car already in the row swaps
			// list slots and positions with the selected car, so the unchanged selection index now
			// points to it.
			int index = m_heroCars.FindIndex(delegate (HeroCarData heroCar) { return heroCar.CarSaveData == savedCar; });
			if (index == -1)
			{
				HeroCarData prevHeroCar = m_heroCars[m_selectedHeroCarIndex];
				GameObject.Destroy(prevHeroCar.CarController.gameObject);

				HeroCarData newHeroCar = CreateHeroCar(savedCar, m_selectedHeroCarIndex);
				if (newHeroCar != null)
				{
					m_heroCars[m_selectedHeroCarIndex] = newHeroCar;
				}
			}
			else
			{
				// The car is already a hero car, swap the order
				HeroCarData prevSelectedCar = m_heroCars[m_selectedHeroCarIndex];
				Vector3 prevLocalPosition = prevSelectedCar.CarController.transform.localPosition;
				Vector3 otherLocalPosition = m_heroCars[index].CarController.transform.localPosition;
				m_heroCars[m_selectedHeroCarIndex] = m_heroCars[index];
				m_heroCars[index] = prevSelectedCar;

				m_heroCars[m_selectedHeroCarIndex].CarController.transform.localPosition = prevLocalPosition;
				m_heroCars[index].CarController.transform.localPosition = otherLocalPosition;
			}
		}
	}


	void OnCarCustomisationChanged(Enum eventEnum, object parameter)
	{
		// Applies the new variant only to the first hero car whose save entry ID matches the
		// customisation's saved car ID.
		if(parameter is CarCustomisation && m_heroCars != null)
		{
			CarCustomisation customisation = parameter as CarCustomisation;
			CarVariant variant = customisation.Variant();

			GUID savedCarID = customisation.SavedCarID();
			int heroCarsCount = m_heroCars.Count;
			for(int i = 0; i < heroCarsCount; ++i)
			{
				if (m_heroCars[i].CarSaveData.ID == savedCarID)
				{
					m_heroCars[i].CarController.Visuals.ApplyVariant(variant);
					break;
				}
			}
		}
	}

	// PUBLIC METHODS //
	public void SelectHeroCar(int heroCarIndex)
	{
		// Does nothing if the index is already selected or past the end. Otherwise it stores the
		// matching save index as CurrentCarIndex, moves the FrontendCar layer to the new car and
		// restarts the tween from the last look-at point.
		if (m_selectedHeroCarIndex != heroCarIndex && heroCarIndex < m_heroCars.Count)
		{
			HutchSaveManager<Save>.Current.CurrentCarIndex = HutchSaveManager<Save>.Current.Cars.IndexOf(m_heroCars[heroCarIndex].CarSaveData);

			m_heroCars[m_selectedHeroCarIndex].CarController.Visuals.SetLayer(LayerMask.NameToLayer("Default"));
			m_heroCars[heroCarIndex].CarController.Visuals.SetLayer(LayerMask.NameToLayer("FrontendCar"));
			m_carCameraTweenStartLookAt = m_lastCarCameraLookAt;

			m_selectedHeroCarIndex = heroCarIndex;
			m_carCameraTweenTime = 0.0f;
		}
	}

	public void SetCarShopPreviewActive(bool active)
	{
		// Each preview setter restarts the tween from the current look-at, even when the flag does
		// not change; UpdateCamera then eases to the new target.
		m_carShopPreviewActive = active;
		m_carCameraTweenStartLookAt = m_lastCarCameraLookAt;
		m_carCameraTweenTime = 0.0f;
	}


	public void SetCarCustomisationPreviewActive(bool active)
	{
		m_carCustomisationPreviewActive = active;
		m_carCameraTweenStartLookAt = m_lastCarCameraLookAt;
		m_carCameraTweenTime = 0.0f;
	}


	public void SetCarUpgradePreviewActive(bool active)
	{
		m_carUpgradePreviewActive = active;
		m_carCameraTweenStartLookAt = m_lastCarCameraLookAt;
		m_carCameraTweenTime = 0.0f;
	}


	public HeroCarData GetHeroCarBySavedCarDataGUID(GUID guid)
	{
		// Matches by save entry ID and returns null when nothing matches.
		return m_heroCars.Find(hero_car => hero_car.CarSaveData.ID == guid);
	}

	public Transform CarNode { get { return m_carNode; } }
	public HubCamera HubCamera { get { return m_hubCamera; } }
	public int NumHeroCars { get { return m_heroCars == null ? 0 : m_heroCars.Count; } }
	public int SelectedHeroCarIndex { get { return m_selectedHeroCarIndex; } }
	public HeroCarData SelectedHeroCar
	{
		get
		{
			if (m_heroCars != null && m_selectedHeroCarIndex < m_heroCars.Count)
			{
				return m_heroCars[m_selectedHeroCarIndex];
			}
			return null;
		}
	}

	/// <summary>
	/// True from a selection or preview change until UpdateCamera brings the tween to 1.
	/// </summary>
	public bool IsCarCameraTweening { get { return m_carCameraTweenTime < 1.0f; } }
	public Vector3 CarShopPreviewPosition { get { return m_carShopPreviewPosition; } }

	public bool IsSetup { get { return m_isSetup; } }


}
