/*
 * Holds one race event's rewards in runtime form: fixed win payouts and per-overtake cash, an
 * optional additional reward identified by GUID, and a nested BonusRewards group of extras, each
 * with a chance. All members are public fields with no behavior, so any consistency between
 * chances and payloads is left to the code that fills them.
 */
using UnityEngine;
using System;



[System.Serializable]
public class RaceEventReward
{
    [Serializable]
    public class BonusRewards
    {
        // Gold reward
        public float m_goldChance;
        public int m_goldAmount = 0;

        // Keys reward
        public float m_keysChance;
        public LootCrateType m_keysType;
        public int m_keysAmount = 0;

        // Upgrade currency reward
        public float m_upgradeCurrencyChance;
        public float m_upgradeCurrencyAmount = 0.0f;

        // Car reward
        public float m_carChance;
        public GUID m_carId;

        // Augment reward
        public float m_augmentChance;
        /// <summary>
        /// Allocates five slots that stay null until assigned, since a new array of a class type
        /// holds null references.
        /// </summary>
        public AugmentReward[] m_augments = new AugmentReward[5];

        // Resource reward
        public float m_resourceChance;
        public ResourceReward[] m_resources = new ResourceReward[5];

        /// <summary>
        /// Six bonus chances indexed 0 to 5; an index outside that range throws
        /// IndexOutOfRangeException.
        /// </summary>
        public float[] m_nBonusChance = new float[6];
    }

    [Serializable]
    public class AugmentReward
    {
        /// <summary>
        /// No parameterless constructor is declared, so creating an instance with new needs both a
        /// chance and an id.
        /// </summary>
        public AugmentReward(float chance, GUID id)
        {
            m_chance = chance;
            m_id = id;
        }

        public float m_chance;
        public GUID m_id;
    }

    [Serializable]
    public class ResourceReward
    {
        public ResourceReward(float chance, GUID id, int amount)
        {
            m_chance = chance;
            m_id = id;
            m_amount = amount;
        }

        public float m_chance;
        public GUID m_id;
        public int m_amount;
    }

    public string m_name;

    public int m_cashPerOvertake = 0;

    public int m_goldForWin = 0;
    public int m_cashForWin = 0;
    public int m_xpForWin = 0;
    public int m_unlockTier = 0;

    // Additional reward
    public AdditionalRewardType m_additionalRewardType;
    public GUID m_additionalRewardId;
    public int m_additionalRewardAmount;

    // Bonus rewards
    public BonusRewards m_bonusRewards;
}
