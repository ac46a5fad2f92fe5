/*
 * Serializable race event: an id, a name, a win condition, a reward and entry criteria, all set by
 * the constructor and read back through getters.
 */
using System;

[Serializable]
public class RaceEventData
{
	public GUID m_raceId;

	public string m_raceName;

	public RaceEventWinCondition m_winCondition;

	public RaceEventReward m_reward;

	public RaceEventEntryCriteria m_entryCriteria;

	public GUID RaceID => m_raceId;

	public RaceEventData(GUID id, string name, RaceEventWinCondition winCondition, RaceEventReward reward, RaceEventEntryCriteria entryCriteria)
	{
		m_raceId = id;
		m_raceName = name;
		m_winCondition = winCondition;
		m_reward = reward;
		m_entryCriteria = entryCriteria;
	}

	public RaceEventWinCondition GetWinCondition()
	{
		return m_winCondition;
	}

	public RaceEventReward GetReward()
	{
		return m_reward;
	}

	/// <summary>
	/// Entry criteria count as present only when the criteria object's id is valid, so
	/// m_entryCriteria itself must be non-null.
	/// </summary>
	public bool HasEntryCriteria()
	{
		return m_entryCriteria.m_id.IsValid;
	}

	public RaceEventEntryCriteria GetEntryCriteria()
	{
		return m_entryCriteria;
	}
}
