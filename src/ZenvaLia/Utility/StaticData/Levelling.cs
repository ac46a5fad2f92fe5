using System;
using UnityEngine;

/// <summary>
/// Contains (per-level) all the reward data for unlocking a single level
/// </summary>
[Serializable]
public class LevelData
{
    /// <summary>
    /// Type class for keeping track of reward resources
    /// </summary>
    [Serializable]
    public class ResourceReward
    {
        public GUID m_id;
        public int m_amount;

        public ResourceReward(GUID id, int amount)
        {
            m_id = id;
            m_amount = amount;
        }
    }

    public int m_level;
    /// <summary>
    /// XP needed to go from this entry's level to the next, looked up by the saved level.
    /// </summary>
    public int m_XP;
    public int m_cash;
    public int m_gold;
    public int[] m_keys;
    public int m_eventCurrency;
    public GUID m_lootCrateId;
    public GUID[] m_cars;
    public GUID[] m_augments;
    public ResourceReward[] m_resources;
}

/// <summary>
/// Manages reward values associated with a level when the player levels up
/// </summary>
public class Levelling : MonoBehaviour
{
    [SerializeField]
    private LevellingAsset m_data;

    public int GetXPToNextLevel(int level)
    {
        return m_data.LevelsData[level].m_XP;
    }

    public int GetMaxLevel()
    {
        return m_data.LevelsData.Count;
    }

    public LevelData GetLevelData(int level)
    {
        return m_data.LevelsData[level];
    }

    /// <summary>
    /// XP is added even at max level. At most one level is gained per call: at level 2 needing 100
    /// with 90 XP, adding 250 leaves 240 XP at level 3, whatever level 3 requires.
    /// </summary>
    public void AddXP(int amount)
    {
        Save local = HutchSaveManager<Save>.Current;

        local.XP += amount;
        // A level equal to the list count has no entry to read, so this check must come before
        // GetXPToNextLevel.
        if (local.Level >= GetMaxLevel())
            return;
        int level = GetXPToNextLevel(local.Level);
        if (local.XP >= level)
        {
            local.XP -= level;
            local.Level++;
            EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.LevelUpRewardPopup, new LevelUpRewardPopup.Data() });
        }
    }
}
