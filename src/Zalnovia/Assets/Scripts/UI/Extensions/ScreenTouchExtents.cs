using UnityEngine;
/// <summary>
/// Limits a touch camera's input area to a UI rect in normalised 0-1 screen space. Remove restores
/// the full screen.
/// </summary>
public class ScreenTouchExtents
{
	TouchCameraBase m_touchCamera;
	RectTransform m_root;
	RectTransform m_top_right;
	
	public ScreenTouchExtents( TouchCameraBase touchCamera, RectTransform root )
	{
		m_touchCamera = touchCamera;
		m_root = root;
	}

	public ScreenTouchExtents( TouchCameraBase touchCamera, RectTransform root, RectTransform top_right )
	{
		m_touchCamera = touchCamera;
		m_root = root;
		m_top_right = top_right;
	}
	
	public void Apply()
	{
		// work out the screen rect of our content in 0-1 space
		Vector3[] corners = new Vector3[ 4 ];
		m_root.GetWorldCorners( corners );
		
		// distance along the bottom left height/width for x/y
		float left = corners[0].x / Screen.width;
		float bottom = corners[0].y / Screen.height;

		// default to using opposite corner for right/top bounding
		float right = 1.0f;
		float top = 1.0f;
		
		// allow specifying a bounding corner instead of using the opposite corner
		if( m_top_right != null )
		{
			m_top_right.GetWorldCorners( corners );
			
			right = corners[2].x / Screen.width;
			top = corners[2].y / Screen.height;
		}

		Rect rect = Rect.MinMaxRect( left, bottom, right, top );
		m_touchCamera.TouchExtents = rect;
	}
	
	public void Remove()
	{
		if( m_touchCamera != null )
		{
			// just reset everything to full extents
			m_touchCamera.TouchExtents = new Rect( 0.0f, 0.0f, 1.0f, 1.0f );
		}
	}
}
