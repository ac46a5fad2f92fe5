/*
 * Component that finds a race event in its assigned asset by id using a linear scan. It returns
 * the first match, or null when the id is invalid or nothing matches.
 */
using UnityEngine;

public class RaceEventsDatabase : MonoBehaviour
{
	[SerializeField]
	private RaceEventsDatabaseAsset m_races;

	public RaceEventData GetRaceEventData(GUID raceId)
	{
		if (raceId.IsValid)
		{
			for (int i = 0; i < m_races.m_raceEventsData.Count; i++)
			{
				if (m_races.m_raceEventsData[i].RaceID == raceId)
				{
					return m_races.m_raceEventsData[i];
				}
			}
		}
		return null;
	}
}
