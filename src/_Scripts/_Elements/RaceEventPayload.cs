using UnityEngine;

/// <summary>
/// The race the player picked: a tier, a kind of event, the car's PP when it was picked, and which of
/// the tier event's races (the next ladder race by default). It is handed to the race as it is.
/// </summary>
public class RaceEventPayload
{
    private int m_tier;
    private RaceEventType m_raceEventType;
    private int m_currentCarPP;
    private int m_raceEventIndex;

    public RaceEventPayload(int tier, RaceEventType raceEventType, int currentCarPP)
    {
        m_tier = tier;
        m_raceEventType = raceEventType;
        m_currentCarPP = currentCarPP;

        Save.TierSaveData tierSaveData = HutchSaveManager<Save>.Current.GetTier(tier);
        if (raceEventType == RaceEventType.Ladder && tierSaveData != null)
        {
            m_raceEventIndex = Mathf.Min(tierSaveData.LadderRacesWon, TierEvent.RaceEvents.Length - 1);
        }
    }

    public RaceEventPayload(RaceEventPayload other)
    {
        m_tier = other.m_tier;
        m_raceEventType = other.m_raceEventType;
        m_currentCarPP = other.m_currentCarPP;
        m_raceEventIndex = other.m_raceEventIndex;
        PlayerSuperBoostModeActive = other.PlayerSuperBoostModeActive;
    }

    public int Tier { get { return m_tier; } }
    public RaceEventType RaceEventType { get { return m_raceEventType; } }
    public int CurrentCarPP { get { return m_currentCarPP; } }

    public int RaceEventIndex
    {
        get { return m_raceEventIndex; }
        set { m_raceEventIndex = value; }
    }

    public bool PlayerSuperBoostModeActive { get; set; }

    // A tier's boss event is the last boss unlocked in it
    public TierEvent TierEvent
    {
        get
        {
            TierData tierData = TierDatabase.Get(m_tier);
            switch (m_raceEventType)
            {
                case RaceEventType.Boss:
                    Save.TierSaveData tierSaveData = HutchSaveManager<Save>.Current.GetTier(m_tier);
                    int bossesUnlocked = tierSaveData != null ? tierSaveData.BossesUnlocked : 0;
                    return tierData.BossEvents[Mathf.Clamp(bossesUnlocked, 1, tierData.BossEvents.Length) - 1];
                case RaceEventType.Ladder:
                    return tierData.LadderEvent;
                case RaceEventType.EasyMoney:
                    return tierData.EasyMoneyEvent;
                case RaceEventType.Daily:
                    return tierData.DailyBattleEvent;
                default:
                    return tierData.DoublePayoutEvent;
            }
        }
    }

    public RaceEvent RaceEvent
    {
        get
        {
            RaceEvent[] raceEvents = TierEvent.RaceEvents;
            return raceEvents[Mathf.Min(m_raceEventIndex, raceEvents.Length - 1)];
        }
    }

    // The boss race of the tier may be raced in super boost mode until it is won or declined
    public bool SuperBoostBossRaceAvailable
    {
        get
        {
            Save.TierSaveData tierSaveData = HutchSaveManager<Save>.Current.GetTier(m_tier);
            return m_raceEventType == RaceEventType.Boss && tierSaveData != null
                && !tierSaveData.WonSuperBoostBossEvent && !tierSaveData.DeclinedSuperBoostBossEvent;
        }
    }

    public bool IsAttemptingSuperBoostBossRace
    {
        get
        {
            Save.TierSaveData tierSaveData = HutchSaveManager<Save>.Current.GetTier(m_tier);
            return m_raceEventType == RaceEventType.Boss && tierSaveData != null && tierSaveData.AttemptedSuperBoostBossEvent;
        }
    }
}
