/*
 * Displays one IAP product's price and title, loads its image from Resources using the product id
 * as the path, and forwards button presses to its layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using P31RestKit;
using System.Collections;

public class StoreItem : MonoBehaviour
{
    [SerializeField] HutchText m_button_text;
    [SerializeField] HutchText m_title;
    [SerializeField] HutchImage m_image;

    string m_iap_id;

    StoreItemsLayout m_layout;

    public void Init(StoreItemsLayout layout, IAPManager.IAP iap)
    {
        m_button_text.text = iap.m_sFormattedPrice;
        m_title.text = iap.m_sTitle;
        m_iap_id = iap.m_sProductIdentifier;
        m_layout = layout;
        // OnEnable fires only on activation, so an item that is already active when initialised
        // loads its image here instead.
        if(isActiveAndEnabled)
        {
            OnEnable();
        }
    }

    private void OnEnable()
    {
        if(m_image != null && m_iap_id != null)
        {
            var color = Color.white;
            // The image stays transparent until the sprite finishes loading.
            color.a = 0.0f;
            m_image.color = color;
            StartCoroutine(LoadImage(m_iap_id));
        }
    }

    private IEnumerator<YieldInstruction> LoadImage(string imagePath)
    {
        ResourceRequest request = Resources.LoadAsync<Sprite>(imagePath);
        yield return request;
        m_image.sprite = request.asset as Sprite;
        m_image.color = Color.white;
    }

    public void OnPurchaseButton()
    {
        // Ignores presses before Init has set a product id.
        if(m_iap_id != null)
        {
            m_layout.OnIAPPurchaseRequest(m_iap_id);
        }
    }
}
