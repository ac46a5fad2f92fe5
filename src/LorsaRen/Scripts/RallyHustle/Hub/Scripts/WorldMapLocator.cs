using UnityEngine;

public class WorldMapLocator : MonoBehaviour
{
	#region Member Variables

	[SerializeField] int m_tier;
	[SerializeField] RaceEventType m_raceEventType;

	#endregion

	private void Reset()
	{
	}

	/// <summary>
	/// Raycast against collision to determine a positional value for this map pin
	/// </summary>
	public void SnapToCollider()
	{
		RaycastHit hit;
		Vector3 rayStart = this.transform.position;
		// The ray starts 1000 units above the pin and is 10000 long, so it hits any Default-layer
		// surface up to 9000 units below.
		rayStart.y += 1000.0f;
		// Only colliders on the Default layer are hit.
		if (Physics.Raycast(rayStart, Vector3.down, out hit, 10000.0f, 1 << LayerMask.NameToLayer("Default")))
		{
			this.transform.position = hit.point;
		}
		else
		{
			Debug.LogError("Unable to determine a position on the world map for locator " + this.gameObject.name);
		}
	}

	// PUBLIC METHODS //
	public int Tier { get { return m_tier; } }
	public RaceEventType RaceEventType { get { return m_raceEventType; } }
}
