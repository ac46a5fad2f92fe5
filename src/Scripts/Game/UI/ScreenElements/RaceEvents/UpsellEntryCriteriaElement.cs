/*
 * Fills an upsell panel from race-event entry criteria: a car or loot-crate name, its image and a
 * price label. Car upsells load a thumbnail named after the model. Any other upsell type is looked
 * up as a loot crate and uses a fixed chest image. An unknown id leaves the name and image
 * unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UpsellEntryCriteriaElement : MonoBehaviour {

	[SerializeField]
	private HutchText m_upsellName;
	[SerializeField]
	private HutchImage m_upsellImage;
	[SerializeField]
	private HutchText m_upsellBuyButtonText;

	public void Refresh( RaceEventEntryCriteria entryCriteria )
	{
		if ( entryCriteria.m_upsellType == RaceEventEntryCriteria.UpsellType.Car ) {
			CarData car = CarDatabase.GetByGuid( entryCriteria.m_upsellId );
			if ( car != null ) {
				if ( m_upsellName != null ) {
					m_upsellName.text = car.DisplayName;
				}

				// The coroutine needs an active object; when inactive, the previous image stays.
				if ( m_upsellImage != null && gameObject.activeInHierarchy ) {
					StartCoroutine(LoadImage( car.ModelName + "_Thumb" ));
				}

			}
		} else {
			LootCrateData lootCrate = Game.Get.LootCratesDatabase.GetLootCrateByGuid( entryCriteria.m_upsellId );
			if ( lootCrate != null ) {
				if ( m_upsellName != null ) {
					m_upsellName.text = lootCrate.m_displayName;
				}
				
				if ( m_upsellImage != null && gameObject.activeInHierarchy ) {
					StartCoroutine(LoadImage( "chest_closed" ));
				}
			}

		}

		// Price precedence is IAP id first, then gold, then cash. With no IAP id, 50 gold and 100
		// cash, the label reads "50 G". If none applies, the label keeps its old text.
		if ( m_upsellBuyButtonText != null ) {
			if( false == string.IsNullOrEmpty( entryCriteria.m_upsellIAPId ) ) {
				string formattedPrice;
				HutchSingleton<IAPManager>.Get.GetIAPFormattedPrice( entryCriteria.m_upsellIAPId, out formattedPrice );
				m_upsellBuyButtonText.text = formattedPrice;
			} else if( entryCriteria.m_upsellGoldCost != 0 ) {
				m_upsellBuyButtonText.text = "{0} G".Args( entryCriteria.m_upsellGoldCost );
			} else if( entryCriteria.m_upsellCashCost != 0 ) {
				m_upsellBuyButtonText.text = "{0} $".Args( entryCriteria.m_upsellCashCost );
			}
		}
	}

	/// <summary>
	/// Loads a sprite from Resources asynchronously; a missing asset sets the image's sprite to
	/// null.
	/// </summary>
	private IEnumerator<YieldInstruction> LoadImage(string imagePath)
	{
		ResourceRequest request = Resources.LoadAsync<Sprite>(imagePath);
		yield return request;
		m_upsellImage.sprite = request.asset as Sprite;
	}

}
