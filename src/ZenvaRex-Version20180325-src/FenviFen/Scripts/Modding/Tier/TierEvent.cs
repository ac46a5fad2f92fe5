using System;

using UnityEngine;


/// <summary>
/// Data for a set of events that can occur at each tier, each of which has min and max PP that
/// they can occur between etc.
/// </summary>
[Serializable]
public class TierEvent
{
	[SerializeField] string			m_displayName;
	
	[SerializeField] int m_minPP;
	[SerializeField] int m_timePeriodMaxRaces;
	[SerializeField] int m_timePeriodInMins;
	[SerializeField] int m_minBossenBeaten;
	[SerializeField] RaceEvent[]	m_raceEvents;

	[SerializeField] Color m_displayColour = Color.black;	// Color for the individual event.

	/// <summary>
	/// Line breaks become spaces for single-line use, so "Easy\nMoney" reads "Easy Money".
	/// DisplayName keeps the breaks.
	/// </summary>
	public string Name { get { return m_displayName.Replace("\n", " "); } }
	public string DisplayName { get { return m_displayName; } }

	public Color DisplayColour { get { return m_displayColour; } }

	public int MinPP { get { return m_minPP; } }
	public int TimePeriodMaxRaces { get { return m_timePeriodMaxRaces; } }
	public int TimePeriodInMins { get { return m_timePeriodInMins; } }
	public int MinBossenBeaten { get { return m_minBossenBeaten; } }
	
	public RaceEvent[] RaceEvents { get { return m_raceEvents; } }
}
