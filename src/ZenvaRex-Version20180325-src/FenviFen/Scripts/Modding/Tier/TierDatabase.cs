using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Data describing the various 'tiers' of "meet" race events.
/// </summary>
[Serializable]
public class TierData
{
	[SerializeField] string			m_displayName;
	[SerializeField] bool			m_enabledInGame;

	[Header("Event")]
	[SerializeField] TierEvent[]	m_bossEvents;
	[SerializeField] TierEvent		m_ladderEvent;
	[SerializeField] TierEvent		m_easyMoneyEvent;
	[SerializeField] TierEvent		m_dailyBattleEvent;
	[SerializeField] TierEvent		m_doublePayoutEvent;

	const Topic LogTopic = Topic.Tiers;

	[SerializeField] Color m_displayColour = Color.black;	// Color for the whole tier.

	[Header("Car")]
	//Car defaults placed here. This is a new way of managing and showing vehicle balance.
	//Future additions, other car variables that need manipulation by tier should be made to go here first.
	[SerializeField] float	m_defaultForwardTorqueFrontBase = 500f;
	[SerializeField] float	m_defaultForwardTorqueRearBase = 500f;
	[SerializeField] float	m_defaultForwardTorqueFrontUpgraded = 650f;
	[SerializeField] float	m_defaultForwardTorqueRearUpgraded = 650f;

	public string DisplayName { get { return m_displayName; } }

	public Color DisplayColour { get { return m_displayColour; } }
	public bool EnabledInGame { get { return m_enabledInGame; } }

	public float DefaultForwardTorqueFrontBase { get { return m_defaultForwardTorqueFrontBase; } }
	public float DefaultForwardTorqueRearBase { get { return m_defaultForwardTorqueRearBase; } }
	public float DefaultForwardTorqueFrontUpgraded { get { return m_defaultForwardTorqueFrontUpgraded; } }
	public float DefaultForwardTorqueRearUpgraded { get { return m_defaultForwardTorqueRearUpgraded; } }

	public TierEvent[] BossEvents { get { return m_bossEvents; } }
	public TierEvent LadderEvent { get { return m_ladderEvent; } }
	public TierEvent EasyMoneyEvent { get { return m_easyMoneyEvent; } }
	public TierEvent DailyBattleEvent { get { return m_dailyBattleEvent; } }
	public TierEvent DoublePayoutEvent { get { return m_doublePayoutEvent; } }

	void Info(string format, params object[] args)  { Debug.Log(LogTopic, format, args); }
	void Warn(string format, params object[] args)  { Debug.LogWarning(LogTopic, format, args); }
	void Error(string format, params object[] args) { Debug.LogError(LogTopic, format, args); }
}

/// <summary>
/// Helpers for reading the tier database asset from Resources
/// </summary>
public static class TierDatabase
{
	private const string kResourceName = "TierDatabaseAsset";

	private static List<TierData> m_data; 

    static TierDatabase()
    {
        // This static constructor runs once, on first use of TierDatabase. Resources.Load finds
        // the asset by this name under a Resources folder.
        TierDatabaseAsset asset = Resources.Load<TierDatabaseAsset>(kResourceName);
        if (asset == null)
        {
            // If this path returns, m_data stays null, and All, Get and Count all depend on it.
            Debug.LogError(Topic.Tiers, "Failed to load TierDatabaseAsset resource {0}", kResourceName.Quote());
            return;
        }
        Debug.Log(Topic.Tiers, "Loaded resource {0}", kResourceName.Quote());
		// Only tiers flagged EnabledInGame are kept, in asset order. The numbers passed to Get
		// therefore count enabled tiers only, so disabling one tier shifts every later tier down
		// by one.
		m_data = new List<TierData>();
		foreach (TierData tier in asset.Data)
		{
			if (tier.EnabledInGame)
			{
				m_data.Add(tier);
			}
		}
    }

	/// <summary>
	/// Get all
	/// </summary>
    public static IEnumerable<TierData> All()
    {
        return m_data;
    }

	/// <summary>
	/// Get a single tier
	/// </summary>
	/// <param name="tier">Tier number (note: starts at 1, not 0)</param>
    public static TierData Get(int tier)
    {
        // -1 <tier> because we start at 1 for International.
        return ( tier <= 0 ) ? null : m_data[( tier - 1 )];
    }

    /// <summary>
    /// This is the number of enabled tiers. Valid arguments to Get run from 1 to Count. Zero or
    /// below gives null, and anything above Count makes the list indexer throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static int Count
    {
        get { return m_data.Count; }
    }
}
