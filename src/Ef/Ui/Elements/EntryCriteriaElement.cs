/*
 * Shows a race event's entry requirements, either as a plain list or with an offer to buy past
 * them with an in-app purchase, gold or cash. Refresh must be given non-null criteria before the
 * purchase methods run, since they read the stored criteria. Buying opens a confirmation popup.
 * Its confirm action either starts a store purchase, finished later through PurchaseComplete, or
 * spends currency directly. Both paths end in ApplyUpsell, which records the purchase and grants a
 * car or a loot crate.
 */
using UnityEngine;
using System;

public class EntryCriteriaElement : EventSubscriber
{
	[SerializeField] private UpsellEntryCriteriaElement m_upsellEntryCriteria;
	[SerializeField] private NonUpsellEntryCriteriaElement m_nonUpsellEntryCriteria;
	[SerializeField] private HutchImage m_nonUpsellAltImage;

	private RaceEventEntryCriteria m_entryCriteria;

	protected override void Subscribe()
	{
		base.Subscribe();
		// Needed so the element hears the reward popup closing after a loot crate upsell.
		SubscribeTo(WelnoDexEventCode.PopupClosed, OnPopupClosed);
	}

	public void Refresh(RaceEventEntryCriteria entryCriteria, bool storeAvailable)
	{
		if(entryCriteria != null)
		{
			m_entryCriteria = entryCriteria;

			if(m_entryCriteria.ShowUpsell())
			{
				// An in-app upsell cannot be offered without a store, so the plain list is shown
				// instead.
				if(entryCriteria.HasIAPUpsell() && !storeAvailable)
				{
					ShowNonUpsellEntryCriteria();
				}
				else
				{
					ShowUpsellEntryCriteria();
				}
			}
			else
			{
				ShowNonUpsellEntryCriteria();
			}
		}
		else
		{
			// Criteria stored by an earlier Refresh are kept.
			if(m_upsellEntryCriteria != null)
			{
				m_upsellEntryCriteria.gameObject.SetActive(false);
			}

			if(m_nonUpsellAltImage != null)
			{
				m_nonUpsellAltImage.enabled = true;
			}

			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Upsell mode shows both panels and hides the alternative image; the plain mode below hides
	/// the upsell panel and shows the image.
	/// </summary>
	private void ShowUpsellEntryCriteria()
	{
		if(m_upsellEntryCriteria != null)
		{
			m_upsellEntryCriteria.gameObject.SetActive(true);
			m_upsellEntryCriteria.Refresh(m_entryCriteria);
		}

		if(m_nonUpsellEntryCriteria != null)
		{
			m_nonUpsellEntryCriteria.gameObject.SetActive(true);
			m_nonUpsellEntryCriteria.Refresh(m_entryCriteria);
		}

		if(m_nonUpsellAltImage != null)
		{
			m_nonUpsellAltImage.enabled = false;
		}
	}

	private void ShowNonUpsellEntryCriteria()
	{
		if(m_nonUpsellEntryCriteria != null)
		{
			m_nonUpsellEntryCriteria.gameObject.SetActive(true);
			m_nonUpsellEntryCriteria.Refresh(m_entryCriteria);
		}

		if(m_upsellEntryCriteria != null)
		{
			m_upsellEntryCriteria.gameObject.SetActive(false);
		}

		if(m_nonUpsellAltImage != null)
		{
			m_nonUpsellAltImage.enabled = true;
		}
	}

	public void PurchaseComplete(string purchaseId)
	{
		// Only a purchase matching this event's upsell id grants the upsell; other completed
		// purchases are ignored.
		if(m_entryCriteria.HasIAPUpsell() && purchaseId == m_entryCriteria.m_upsellIAPId)
		{
			ApplyUpsell();
		}
	}
	
	public void OnBuyButtonClicked()
	{
		// An in-app id takes priority over gold and cash prices. With no id and both costs zero,
		// the click does nothing.
		if(!string.IsNullOrEmpty(m_entryCriteria.m_upsellIAPId))
		{
			PurchaseConfirmationPopup.Data data = new PurchaseConfirmationPopup.Data(PurchaseUpsellIAP);
			EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup,
				new object[]
				{ 
					PopupNames.PurchaseConfirmationPopup, 
					data
				});
		}
		else if(m_entryCriteria.m_upsellGoldCost != 0 || m_entryCriteria.m_upsellCashCost != 0)
		{
			PurchaseConfirmationPopup.Data data = new PurchaseConfirmationPopup.Data(PurchaseUpsell);
			EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup,
				new object[]
				{ 
					PopupNames.PurchaseConfirmationPopup, 
					data
				});
		}
	}

	private void PurchaseUpsellIAP()
	{
		HutchSingleton<IAPManager>.Get.StartIAPPurchase(m_entryCriteria.m_upsellIAPId);
	}
	
	private void PurchaseUpsell()
	{
		// Gold is tried first, then cash. For example, with a gold cost of 50, a cash cost of
		// 1000, 20 gold and 1500 cash, gold is unaffordable, so 1000 cash is spent. If neither a
		// set price is affordable, nothing is spent or granted.
		if(m_entryCriteria.m_upsellGoldCost != 0 && HutchSaveManager<Save>.Current.Gold >= m_entryCriteria.m_upsellGoldCost)
		{
			HutchSaveManager<Save>.Current.Gold -= m_entryCriteria.m_upsellGoldCost;
		}
		else if(m_entryCriteria.m_upsellCashCost != 0 && HutchSaveManager<Save>.Current.Cash >= m_entryCriteria.m_upsellCashCost)
		{
			HutchSaveManager<Save>.Current.Cash -= m_entryCriteria.m_upsellCashCost;
		}
		else
		{
			return;
		}

		ApplyUpsell();
	}

	private void ApplyUpsell()
	{
		// The event id is recorded before the reward is granted.
		HutchSaveManager<Save>.Current.PurchasedEntryCriteriaUpsells.Add(m_entryCriteria.m_id);

		if(m_entryCriteria.m_upsellType == RaceEventEntryCriteria.UpsellType.Car)
		{
			Save.CarSaveData car = HutchSaveManager<Save>.Current.AddCar(CarDatabase.GetByGuid(m_entryCriteria.m_upsellId));
			
			if(car != null)
			{
				// The event is raised only when AddCar returns a car.
				EventRouter.Global.RouteEvent(GameEventCode.Car_Added, car);
			}

			ShowNonUpsellEntryCriteria();
		}
		else if(m_entryCriteria.m_upsellType == RaceEventEntryCriteria.UpsellType.LootCrate)
		{
			LootCrateData loot_crate = HutchSingleton<Game>.Get.LootCratesDatabase.GetLootCrateByGuid(m_entryCriteria.m_upsellId);
			
			// One roll of the crate gives the single reward shown. The view switches in
			// OnPopupClosed, not here.
			var loot_crate_rewards = new LootCrateReward[] { loot_crate.Roll() };
			LootCrateRewardPopup.Data loot_crate_popup_data = new LootCrateRewardPopup.Data(loot_crate_rewards);

			EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup,
				new object[]
				{
					PopupNames.LootCrateRewardPopup,
					loot_crate_popup_data
				});
		}
	}

	private void OnPopupClosed(System.Enum enumType, object parameter)
	{
		// Any closing reward popup switches the view, not only one opened by this element.
		if(parameter is LootCrateRewardPopup)
		{
			ShowNonUpsellEntryCriteria();
		}
	}
}
