using UnityEngine;

/// <summary>
/// Manufacturer icon within the grid in Shop->My Cars.
/// </summary>
public class ManufacturerSelectGridItem : MonoBehaviour
{
	[SerializeField]
	private HutchText m_label;
	[SerializeField]
	private HutchImage m_image;

	private Manufacturer m_manufacturer;

	[SerializeField]
	private bool m_useThumbnail = true;

	// Whilst we are loading the image, there is a possibility that we can scroll fast and need to change and so we need to keep track of this so that we don't display old information when we change quickly.
	private string m_pendingManufacturerImagePath = string.Empty;


    public void Init(Manufacturer manufacturer)
    {
		// For Manufacturer.None the label is left as it was, since None has no manufacturer name
		// to show.
		string manufacturerString = manufacturer.ToString();

		if( m_label != null && manufacturer != Manufacturer.None )
        {
			m_label.text = manufacturerString;
		}


		// Coroutines can't be started on an inactive GameObject, so an inactive item gets no image
		// and keeps its previous sprite.
		if( m_image != null && manufacturer != Manufacturer.None && gameObject.activeInHierarchy )
		{
			if(m_useThumbnail)
			{
				// The resource path is the enum name plus a suffix. For example, a member named X
				// loads "X_Thumb", or "X_Panel" when thumbnails are off.
				StartCoroutine(LoadManufacturerImage(manufacturerString + "_Thumb"));
			}
			else
			{
				StartCoroutine(LoadManufacturerImage(manufacturerString + "_Panel"));
			}
		}

		m_manufacturer = manufacturer;
    }
    

	private System.Collections.Generic.IEnumerator<YieldInstruction> LoadManufacturerImage( string manufacturerImagePath )
	{
		m_pendingManufacturerImagePath = manufacturerImagePath;

		// Hide the current sprite with alpha 0 so the previous manufacturer's image isn't shown
		// while the new one loads.
		Color waitingForImageColour = Color.white;
		waitingForImageColour.a = 0;
		m_image.color = waitingForImageColour;

		ResourceRequest request = Resources.LoadAsync<Sprite>( manufacturerImagePath );
		yield return request;

		// Only the most recently requested path is applied, so a slower, older load that finishes
		// later is dropped.
		if( m_pendingManufacturerImagePath == manufacturerImagePath )
		{
			m_image.sprite = request.asset as Sprite;
			m_image.color = Color.white;
			m_pendingManufacturerImagePath = string.Empty;
		}
	}

	public void OnClicked()
	{
		EventRouter.Global.RouteEvent( GameUIEventCode.ManufacturerSelected, m_manufacturer );
	}
}
