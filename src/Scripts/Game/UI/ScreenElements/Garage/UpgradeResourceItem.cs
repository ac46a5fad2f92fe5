/*
 * Shows one upgrade resource: the amount held against a target, its icon, and a gold buy button
 * while the player is short. Init must supply the database before UpdateValues(GUID, ...) looks
 * the resource up. The private UpdateValues redraws from the save, and BuyResource, after a
 * confirmed click, spends gold, adds one unit and redraws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeResourceItem : MonoBehaviour
{
	[SerializeField]
	private HutchText m_amountsText;
	[SerializeField]
	private HutchButton m_buyButton;
	[SerializeField]
	private HutchText m_buyButtonText;
    [SerializeField]
    private HutchImage m_resourceImage;

	/// <summary>
	/// Image on this same object, fetched in Awake and toggled together with the icon and amount
	/// text.
	/// </summary>
	private HutchImage m_image;
	private UpgradeResourcesData m_resource;
	/// <summary>
	/// Target amount shown after the slash, and the threshold below which buying is offered.
	/// </summary>
	private int m_max;
	private CarUpgradesDatabase m_carUpgradesDatabase;

	private void Awake()
	{
		m_image = gameObject.GetComponent<HutchImage>();
	}

	public void Init( CarUpgradesDatabase carUpgradesDatabase )
	{
		m_carUpgradesDatabase = carUpgradesDatabase;
	}

	/// <summary>
	/// An amountNeeded of 0 falls back to the resource's Maxamount; passing 3 shows "x/3" and
	/// offers a purchase until x reaches 3.
	/// </summary>
	public void UpdateValues( GUID id, int amountNeeded = 0 )
	{
		m_resource = m_carUpgradesDatabase.GetResource( id );

		if( m_resource != null )
		{
			if (amountNeeded == 0) {
				m_max = m_resource.Maxamount;
			} else {
				m_max = amountNeeded;
			}

			m_image.enabled = true;
			m_resourceImage.enabled = true;
			m_amountsText.enabled = true;
			

			UpdateValues();
		}
		else
		{
			// An unknown id hides the item's image, icon, text and buy button, leaving m_resource
			// null.
			m_image.enabled = false;
			m_resourceImage.enabled = false;
			m_amountsText.enabled = false;
			m_buyButton.gameObject.SetActive( false );
		}
	}
	
	private void UpdateValues()
	{
		int amount = 0;
		// A resource that is not in the save counts as 0 held.
		if( HutchSaveManager<Save>.Current.HasResource( m_resource.CARUPGRADETYPE, m_resource.ID ) )
		{
			amount = HutchSaveManager<Save>.Current.GetResource( m_resource.CARUPGRADETYPE, m_resource.ID ).Amount;
		}
		
		if( amount >= m_max )
		{
			m_buyButton.gameObject.SetActive( false );
		}
		else
		{
			m_buyButton.gameObject.SetActive( true );
			m_buyButtonText.text = "{0} G".Args( m_resource.Goldprice.ToString() );
		}

		m_amountsText.text = "{0}/{1}".Args( amount, m_max );


        if (m_resourceImage != null)
        {
            Color imageColor = Color.white;
            // The icon is made transparent until LoadImage finishes, so a stale sprite never
            // appears.
            imageColor.a = 0;
            m_resourceImage.color = imageColor;

            // Coroutines cannot start on an inactive object, so an inactive item keeps a
            // transparent icon until it is redrawn while active.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(LoadImage(m_resource.Imagename));
            }
        }
	}

    /// <summary>
    /// If nothing exists at the Resources path, the sprite becomes null, yet the colour is still
    /// set to opaque white.
    /// </summary>
    private IEnumerator<YieldInstruction> LoadImage(string imagePath)
    {
        ResourceRequest request = Resources.LoadAsync<Sprite>(imagePath);
        yield return request;
        m_resourceImage.sprite = request.asset as Sprite;
        m_resourceImage.color = Color.white;
    }

    #region BUTTON CALLBACKS
    /// <summary>
    /// The click is ignored when gold is below the price; otherwise a confirmation popup calls
    /// BuyResource.
    /// </summary>
    public void OnClick()
	{
		if( HutchSaveManager<Save>.Current.Gold >= m_resource.Goldprice )
		{
			PurchaseConfirmationPopup.Data popupData = new PurchaseConfirmationPopup.Data( BuyResource );
			EventRouter.Global.RouteEvent( WelnoDexEventCode.OpenPopup, PopupNames.PurchaseConfirmationPopup, popupData );
		}
	}
	#endregion

	/// <summary>
	/// Each purchase adds exactly one unit, so reaching the target takes one confirmed click per
	/// missing unit.
	/// </summary>
	private void BuyResource()
	{
		HutchSaveManager<Save>.Current.Gold -= m_resource.Goldprice;
		HutchSaveManager<Save>.Current.AddResource( m_resource.CARUPGRADETYPE, m_resource.ID, 1 );
		
		UpdateValues();
	}
}
