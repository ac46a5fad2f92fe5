/*
 * Shows one loot crate offer and forwards its purchase button to a callback supplied by the
 * caller. Init stores the purchase, looks up the crate by id and fills in the texts. The sprite is
 * loaded separately in OnEnable, using the purchase id as the Resources path, and stays fully
 * transparent until the load completes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI View for each loot crate item displayed in the ShopPanel.
/// </summary>
public class LootCrateItem : MonoBehaviour
{
	[SerializeField] private HutchText m_buttonText;
	[SerializeField] private HutchText m_title;
	[SerializeField] private HutchImage m_image;

	private ShopLootCratesSubscreen.LootCratePurchase m_cratePurchase;
	private LootCrateData m_crate;
    private System.Action<ShopLootCratesSubscreen.LootCratePurchase, LootCrateData> m_purchaseCallback;
    
    public void Init(ShopLootCratesSubscreen.LootCratePurchase purchase, System.Action<ShopLootCratesSubscreen.LootCratePurchase, LootCrateData> purchaseCallback)
    {
		m_cratePurchase = purchase;

		m_crate = Game.Get.LootCratesDatabase.GetLootCrateByName(purchase.m_crateId);

		if( m_crate != null )
		{
			// The price is the per-key price times the crate count; for example, a key price of 5
			// and 3 boxes gives "15 <type> Keys".
			m_buttonText.text = "{0} {1} Keys".Args( ( m_crate.m_keyPrice * purchase.m_boxesAmount ).ToString(), m_crate.m_type.ToString() );

			m_title.text = m_cratePurchase.m_id;
		}

		m_purchaseCallback = purchaseCallback;
    }

    /// <summary>
    /// Init does not load the image, so it appears only when the object is enabled after Init has
    /// run.
    /// </summary>
    private void OnEnable()
    {
        if( m_image != null && m_cratePurchase != null )
        {
			Color waitingForImageColour = Color.white;
			waitingForImageColour.a = 0;
			m_image.color = waitingForImageColour;


			StartCoroutine( LoadImage( m_cratePurchase.m_id ) );
        }
    }

	private IEnumerator<YieldInstruction> LoadImage( string imagePath )
	{
		ResourceRequest request = Resources.LoadAsync<Sprite>( imagePath );
		yield return request;
		m_image.sprite = request.asset as Sprite;
		m_image.color = Color.white;
	}

	public void OnPurchaseButton()
	{
		if( m_cratePurchase != null )
		{
			// m_crate is passed exactly as Init found it and is null if the id lookup failed.
			m_purchaseCallback( m_cratePurchase, m_crate );
		}
	}
}
