/*
 * Asset holding three separate lists of race events, rewards and entry criteria, each starting
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceEventsDatabaseAsset : ScriptableObject
{
	public List<RaceEventData> m_raceEventsData = new List<RaceEventData>();

	public List<RaceEventReward> m_raceEventsRewards = new List<RaceEventReward>();

	public List<RaceEventEntryCriteria> m_raceEventsEntryCriteria = new List<RaceEventEntryCriteria>();
}
