/*
 * Holds a world-map location's unlock flag and builds the object that draws it. Init replaces any
 * earlier visual with a new instance of the prefab and places it at the locator's position, tilted
 * about X. It then connects the child canvas to the given camera and caches the RaceEventElement
 * on the root. WorldMapLocator must be set before Init, because Init reads its transform.
 */
using UnityEngine;


class WorldMapElement
{
    protected bool m_isUnlocked;
	protected GameObject m_visualObject;
	protected WorldMapLocator m_worldMapLocator;
	protected RaceEventElement m_raceEventElement;
	protected Canvas m_visualObjectCanvas;

	/// <summary>
	/// Calling Init again destroys the previous visual first, so each element owns at most one
	/// instance.
	/// </summary>
	public virtual void Init( GameObject visualPrefab, Transform visualParent, Camera visualCamera, float visualRotationAroundX )
    {
        if (m_visualObject != null)
        {
            GameObject.Destroy(m_visualObject);
            m_visualObject = null;
        }

		m_visualObject = GameObject.Instantiate( visualPrefab, Vector3.zero, Quaternion.identity );
        if ( m_visualObject != null ) {
			// Parenting with worldPositionStays false keeps the prefab's local values; world
			// position and rotation are then set explicitly, which overrides the parent's
			// placement.
			m_visualObject.transform.SetParent( visualParent, false );
            m_visualObject.transform.position = m_worldMapLocator.transform.position;
			m_visualObject.transform.rotation = Quaternion.Euler( visualRotationAroundX, 0, 0 );

			// Only the first Canvas found in the children gets the camera; world-space canvases
			// need a camera to receive input.
			m_visualObjectCanvas = m_visualObject.GetComponentInChildren<Canvas>();
			if ( m_visualObjectCanvas != null ) {
				m_visualObjectCanvas.worldCamera = visualCamera;
			}

			// Reads RaceEventElement only from the root object, not from children; the property is
			// null if the root lacks one.
			m_raceEventElement = m_visualObject.GetComponent<RaceEventElement>();
		}
    }

    public bool IsUnlocked
    {
        get { return m_isUnlocked; }
        set { m_isUnlocked = value; }
    }

	public GameObject VisualObject
	{
		get { return m_visualObject; }
	}

	public WorldMapLocator WorldMapLocator
	{
		get { return m_worldMapLocator; }
		set { m_worldMapLocator = value; }
	}

	public RaceEventElement RaceEventElement
	{
		get { return m_raceEventElement; }
	}

	public Canvas VisualObjectCanvas
	{
		get { return m_visualObjectCanvas; }
	}
}
