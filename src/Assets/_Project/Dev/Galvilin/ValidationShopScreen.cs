/*
 * Lists a tier's cars that are available in the store, shows the selected car's stats and buy
 * button, handles buying it with cash, and loads a 3D preview of it in the hub. OnWillTransitionIn
 * subscribes to CarSelected and calls SetTier(1), which fills the scroll rect and selects the
 * first car. SelectCar is also reached from CarSelected events; it stores the current car,
 * refreshes the UI, registers a preview loader and broadcasts CarSelectedInShop. Loaders sit in a
 * most-recently-used list of at most five; Update starts the newest one once the hub camera stops
 * tweening. Leaving the screen stops and clears every loader and unloads unused assets.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class ValidationShopScreen : HutchScreenBase
{
	[SerializeField]
	private CarSelectScrollRect m_scroll_rect;

	[SerializeField]
	private HutchImage m_tier_image;

	/// <summary>
	/// Indexed by car tier minus one, so entry 0 is the icon for tier 1.
	/// </summary>
	[SerializeField]
	public Sprite[] m_tier_icons;

	[SerializeField]
	private HutchText m_car_name;

	[SerializeField]
	private HutchText m_pp_value_text;

	[SerializeField]
	private HutchImage m_acceleration_fill;
	
	[SerializeField]
	private HutchImage m_top_speed_fill;
	
	[SerializeField]
	private HutchImage m_grip_fill;
	
	[SerializeField]
	private HutchImage m_weight_fill;	
	
	[SerializeField]
	private HutchImage m_boost_fill;
	
	[SerializeField]
	private HutchText m_buy_cash_text;

	[SerializeField]
	private HutchImage m_cash_icon;

	[SerializeField]
	private HutchButton m_buy_cash_button;

	[SerializeField]
	private RectTransform m_camera_area_top_right;

	[SerializeField]
	private RectTransform m_bottom_panel;	

	/// <summary>
	/// The tier currently listed; only SetTier writes it.
	/// </summary>
	private int m_tier;
	/// <summary>
	/// Null until the first SelectCar; SetupElements reads it without a null check, so it must run
	/// only after a car is set.
	/// </summary>
	private CarData m_current_car_data = null;

	/// <summary>
	/// Built lazily in RefreshContent once the hub exists; while it is null every apply and remove
	/// call is skipped.
	/// </summary>
	private ScreenTouchExtents m_touch_extents = null;
	
	/// <summary>
	/// When a car with a new model is registered and five loaders already exist, the one at index 0
	/// is destroyed first.
	/// </summary>
	private const int c_max_loaders = 5;

	/// <summary>
	/// Ordered from least to most recently selected model; the last entry is the preview to show.
	/// </summary>
	private List<CarControllerAsyncLoader> m_loaders = new List<CarControllerAsyncLoader>();


	// Localisation keys
	private string m_shopButtonWinThisCarKey = LocalisationKeys.SHOP_BUTTON_WIN_THIS_CAR.ToString();
	private string m_shopButtonAlreadyOwnedKey = LocalisationKeys.SHOP_BUTTON_ALREADY_OWNED.ToString();
	// Car Shop popup
	private LocalisationKeys m_shopPopupTitleKey = LocalisationKeys.SHOP_POPUP_TITLE;
	private LocalisationKeys m_shopPopupAlreadyOwnedKey = LocalisationKeys.SHOP_POPUP_ALREADY_OWNED;
	/// <summary>
	/// Message used for cars with a cost of zero that the player does not own yet.
	/// </summary>
	private LocalisationKeys m_shopPopupCompleteLadderKey = LocalisationKeys.SHOP_POPUP_COMPLETE_LADDER;
	private LocalisationKeys m_shopPopupMoreMoneyNeededKey = LocalisationKeys.SHOP_POPUP_MORE_MONEY_NEEDED;


	/// <summary>
	/// Polled every frame because a load may only begin after the hub camera stops tweening.
	/// </summary>
	private void Update()
	{
		StartWaitingCarAsyncLoad();
	}

	public override void RefreshContent(object payload)
	{
		base.RefreshContent(payload);

		// The null check means the extents are created once per screen instance and reused on
		// later refreshes.
		if (Hub.Exists && m_touch_extents == null)
		{
			m_touch_extents = new ScreenTouchExtents(Hub.Get.HubCamera, m_camera_area_top_right, m_camera_area_top_right);
		}
	}

	public override void OnWillTransitionIn()
	{
		base.OnWillTransitionIn();

		// Rebuilds the bottom panel's layout now instead of waiting for the normal layout pass, so
		// it is sized before the screen is shown.
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_bottom_panel);

		SubscribeTo(GameUIEventCode.CarSelected, OnCarSelected);

		// Hub setup
		if (Hub.Exists)
		{
			Hub.Get.SetCarShopPreviewActive(true);
		}

		if (m_touch_extents != null)
		{
			m_touch_extents.Apply();
		}

		UpdateTouchExtents(true);

		// Screen setup
		SetTier(1);
	}

	public override void OnWillTransitionOut()
	{
		base.OnWillTransitionOut();

		if (Hub.Exists)
		{
			Hub.Get.SetCarShopPreviewActive(false);
		}

		// Each loader is stopped and its car destroyed so no preview stays in the hub. The list is
		// then cleared, so the next visit starts with no loaders.
		foreach(CarControllerAsyncLoader loader in m_loaders)
		{
			loader.StopLoadingAndDestroy(this);
		}

		m_loaders.Clear();

		// Frees assets that are no longer referenced after the previews were destroyed.
		Resources.UnloadUnusedAssets();

		if (m_touch_extents != null)
		{
			m_touch_extents.Remove();
		}

		UpdateTouchExtents(false);
	}

	public void SetTier(int tier)
	{
		m_tier = tier;

		// Only cars flagged AvailableInStore reach the list; for example, 4 cars in the tier with
		// 3 available lists those 3 and selects the first of them. If none are available, the list
		// is empty and the previous selection is kept.
		List<CarData> all_in_tier = CarDatabase.GetAllByTier(m_tier);

		int cars_in_tier = all_in_tier.Count;
		List<CarData> available_in_tier = new List<CarData>();

		for (int i = 0; i < cars_in_tier; i++)
		{
			if (all_in_tier[i].AvailableInStore)
			{
				available_in_tier.Add(all_in_tier[i]);
			}
		}

		m_scroll_rect.Init(available_in_tier);

		if (available_in_tier.Count > 0)
		{
			SelectCar(available_in_tier[0]);
		}
	}

	/// <summary>
	/// Nothing is bought here; CarPurchaseCash is passed into the popup data as the action to run.
	/// </summary>
	public void OnCarPurchaseCash()
	{
		PurchaseConfirmationPopup.Data data = new PurchaseConfirmationPopup.Data(CarPurchaseCash);
		EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.PurchaseConfirmationPopup, data } );
	}

	/// <summary>
	/// Picks one message, checking in order: already owned, then too expensive, then a cost of
	/// zero. An owned car gets the owned message even when cash is short. If no case applies, no
	/// popup opens.
	/// </summary>
	public void OnCarPurchaseUnavailable()
	{
		if (m_current_car_data != null)
		{
			var payload = (MessagePopup.Data)null;
			// if the player owns this car already
			if (HutchSaveManager<Save>.Current.GetCarByCarDataGuid(m_current_car_data.Guid) != null)
			{
				payload = new MessagePopup.Data(m_shopPopupTitleKey, m_shopPopupAlreadyOwnedKey);
			}
			// if not enough money to buy car
			else if (m_current_car_data.Cost > HutchSaveManager<Save>.Current.Cash)
			{
				payload = new MessagePopup.Data(m_shopPopupTitleKey, m_shopPopupMoreMoneyNeededKey);
			}
			else if (m_current_car_data.Cost == 0)
			{
				payload = new MessagePopup.Data(m_shopPopupTitleKey, m_shopPopupCompleteLadderKey);
			}

			// if car unavailable to be bought
			if (payload != null)
			{
				EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.MessagePopup, payload });
			}
		}
	}

	public CarData GetCurrentCarData()
	{
		return m_current_car_data;
	}

	private void OnCarSelected(System.Enum event_enum, object payload)
	{
		// A saved-car payload is only logged; only a CarData payload changes the selection.
		if (payload as Save.CarSaveData != null)
		{
			Debug.Log("ValidationShopScreen:OnCarSelected does not currently support a Save.CarSaveData payload.");
		}
		else if (payload as CarData != null)
		{
			SelectCar(payload as CarData);
		}
		else
		{
			Debug.LogError("ValidationShopScreen:OnCarSelected expected to receive a Save.CarSaveData or CarData!");
		}
	}

	private void SelectCar(CarData car_data)
	{
		// Stored first because SetupElements, RegisterCarAsyncLoad and the broadcast all read the
		// current car.
		m_current_car_data = car_data;

		SetupElements();
		RegisterCarAsyncLoad();
		EventRouter.Global.RouteEvent(GameUIEventCode.CarSelectedInShop, m_current_car_data);
	}

	private void SetupElements()
	{
		// Only the upper bound is checked; for example, tier 3 with 4 icons shows m_tier_icons[2].
		if ((m_tier_image != null) && (m_current_car_data.Tier <= m_tier_icons.Length))
		{
			m_tier_image.sprite = m_tier_icons[m_current_car_data.Tier - 1];
		}

		if (m_car_name != null)
		{
			m_car_name.text = m_current_car_data.DisplayName.ToUpper();
		}

		m_pp_value_text.text = m_current_car_data.BasePP.ToString();

		// The stats are written to the fill amounts without any scaling.
		m_acceleration_fill.fillAmount = m_current_car_data.Acceleration;
		m_top_speed_fill.fillAmount = m_current_car_data.TopSpeed;
		m_grip_fill.fillAmount = m_current_car_data.Grippyness;
		m_weight_fill.fillAmount = m_current_car_data.Weight;
		m_boost_fill.fillAmount = m_current_car_data.Boost;

		// The label is chosen in order: owned, then a zero-cost reward car, then the price. For
		// example, a cost of 2500 fills "${0}" with 2500 and shows the cash icon.
		if (HutchSaveManager<Save>.Current.GetCarByCarDataGuid(m_current_car_data.Guid) != null)
		{// already bought the car
			m_buy_cash_text.text = HutchCore.Localise(m_shopButtonAlreadyOwnedKey);
			if (m_cash_icon != null)
			{
				m_cash_icon.enabled = false;
			}
		}
		else if (m_current_car_data.Cost == 0) // car is reward, not salable, and not yet bought:
		{
			m_buy_cash_text.text = HutchCore.Localise(m_shopButtonWinThisCarKey);
			if (m_cash_icon != null)
			{
				m_cash_icon.enabled = false;
			}
		}
		else
		{
			m_buy_cash_text.text =  "${0}".Args(m_current_car_data.Cost);
			if (m_cash_icon != null)
			{
				m_cash_icon.enabled = true;
			}
		}
		// Comes from CanBuyCarCash, so owned, unaffordable and zero-cost cars all get a disabled
		// button whatever the label says.
		m_buy_cash_button.interactable = CanBuyCarCash(m_current_car_data);
	}

	/// <summary>
	/// A cost of zero is never buyable. Otherwise the cost must be at most the player's cash and
	/// the car must not be owned; for example, cost 1000 with cash 1000 returns true.
	/// </summary>
	private bool CanBuyCarCash(CarData car_data)
	{
		if (car_data.Cost == 0)
		{
			return false;
		}
		return ((car_data.Cost <= HutchSaveManager<Save>.Current.Cash) && (HutchSaveManager<Save>.Current.GetCarByCarDataGuid(car_data.Guid) == null));
	}

	private void CarPurchaseCash()
	{
		if (m_current_car_data != null)
		{
			// Checked again here because cash or ownership can change between opening the popup
			// and confirming it.
			if (CanBuyCarCash(m_current_car_data))
			{
				// Deduct cost
				HutchSaveManager<Save>.Current.Cash -= m_current_car_data.Cost;

				// Perform unlock
				Save.CarSaveData new_car_data = HutchSaveManager<Save>.Current.AddCar(m_current_car_data);
				
				// Car_Added is sent only when AddCar returns a save entry.
				if (new_car_data != null)
				{
					EventRouter.Global.RouteEvent(GameEventCode.Car_Added, new_car_data);
				}

				// Refreshes the label and button so the car now shows as owned.
				SetupElements();
			}
		}
	}

	private void RegisterCarAsyncLoad()
	{
		if (Hub.Exists)
		{
			// Loaders are matched by model name, so selecting a car whose model is already in the
			// list reuses that loader.
			int mru_index = m_loaders.FindIndex(delegate(CarControllerAsyncLoader loader) { return loader.ModelName() == m_current_car_data.ModelName; });

			// Moves the match to the end; for example, [A, B, C] becomes [A, C, B] when B is
			// selected again.
			if (mru_index != -1)
			{
				// Make car priority
				CarControllerAsyncLoader mru_loader = m_loaders[mru_index];
				m_loaders.RemoveAt(mru_index);
				m_loaders.Add(mru_loader);
			}
			else
			{
				if (m_loaders.Count == c_max_loaders)
				{
					CarControllerAsyncLoader old_loader = m_loaders[0];
					old_loader.StopLoadingAndDestroy(this);
					m_loaders.RemoveAt(0);
				}
				// The new loader uses the car's first variant and the hub's shop preview position.
				// It is only queued here; StartWaitingCarAsyncLoad starts it.
				m_loaders.Add(new CarControllerAsyncLoader(this, CarController.ePlayerType.Frontend, m_current_car_data.Variants[0], ShaderLods.Lod, 0f, 0f, null, null, null, 0f, 0f, new CarData.CarStartData(), new CarController.CarTransformSettings(Hub.Get.CarNode, Hub.Get.CarShopPreviewPosition, Quaternion.identity), null));

			}
		}
	}

	private void StartWaitingCarAsyncLoad() // called from Update() 
	{// start load when camera has stopped moving
		// Nothing starts while the hub camera is tweening or when the list is empty.
		if (Hub.Exists
		&&  (!Hub.Get.IsCarCameraTweening)
  		&&  (m_loaders.Count > 0))
		{ 
			// Current loading racer
			CarControllerAsyncLoader loader = m_loaders.Last();
			// The newest loader is started only if it is neither loading nor loaded, so later
			// frames do not restart it.
			if ((loader != null) && (!loader.IsLoading()) && (!loader.IsLoaded()))
			{
				StartCoroutine(loader.LoadCarController());
				// cancel loading of other cars!
				if (m_loaders.Count > 1)
				{
					// The earlier loaders are stopped and destroyed but stay in the list, where
					// they still count toward the cap of five.
					for (int i = 0; i < m_loaders.Count - 1; i++)
					{
						m_loaders[i].StopLoadingAndDestroy(this);
					}
				}
			}
		}
	}

	/// <summary>
	/// When true, applies the touch extents; when false, removes them. It does nothing until
	/// RefreshContent has built them.
	/// </summary>
	private void UpdateTouchExtents(bool applying_extents)
	{
		if (m_touch_extents != null)
		{
			if (applying_extents)
			{
				m_touch_extents.Apply();
			}
			else
			{
				m_touch_extents.Remove();
			}
		}
	}
}
