/*
 * Holds a loot crate's configuration, rolls its rewards, and lets a scene look crates up from a
 * LootCratesDatabaseAsset. For each roll entry, one random draw is matched against percentage
 * bands to pick a reward category. That entry's Roll id then selects rows from the per-category
 * tables, where a second draw picks a tier, category or amount. Car, augment and resource picks
 * try a manufacturer-filtered pool first and fall back to unfiltered pools. Augment and resource
 * picks read CarUpgradesDatabase through HutchSingleton<Game>, so a Game instance must exist when
 * rolling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All data associated with a loot crate
/// </summary>
[Serializable]
public class LootCrateData
{
    public GUID m_ID;
    public string m_displayName;
    public LootCrateType m_type;
    public int m_keyPrice;
    /// <summary>
    /// Each entry holds percentage chances (0 to 100, scaled by 0.01 below) per reward category.
    /// Its Roll id keys the lookups into the tables that follow, each searched with Array.Find for
    /// the first row with the same Roll.
    /// </summary>
    public RollsData[] m_rolls;
    public CarRollData[] m_carRolls;
    public CarRollFallbackData[] m_carRollsFallback;
    public AugmentRollData[] m_augmentRolls;
    public ResourceRollData[] m_resourcesRolls;
    public CashRollData[] m_cashRolls;
    public GoldRollData[] m_goldRolls;
    public XPRollData[] m_XPRolls;

    /// <summary>
    /// Returns the final rolled-out rewards for a loot crate
    /// </summary>
    public LootCrateReward Roll()
    {
        // Every entry in m_rolls gets its own draw, so one crate can yield several rewards, and
        // gold, cash and XP add up across entries.
        LootCrateReward reward = new LootCrateReward();
        float rand = 0f;
        foreach (var roll in m_rolls)
        {
            // The category chances are laid end to end in the order car, augment, resource, gold,
            // cash, XP. Each step subtracts the band just tested, so later checks see the draw
            // relative to their own band. With Car 10 and Augment 20, a draw of 0.25 misses the
            // car band, drops to 0.15 and lands in the augment band. A draw past the sum of all
            // bands picks nothing.
            rand = UnityEngine.Random.value;
            if (rand <= roll.Car * 0.01f)
                reward.m_cars.Add(RollCar(roll.Roll));
            rand -= roll.Car * 0.01f;

            // The rand >= 0 test stops a draw already used up by an earlier band from matching
            // this one as well.
            if (rand >= 0f && rand <= roll.Augment * 0.01f)
                reward.m_augments.Add(RollAugment(roll.Roll));
            rand -= roll.Augment * 0.01f;

            if (rand >= 0f && rand <= roll.Resource * 0.01f)
                reward.m_resources.Add(RollResource(roll.Roll));
            rand -= roll.Resource * 0.01f;

            if (rand >= 0f && rand <= roll.Gold * 0.01f)
                reward.m_gold += RollGold(roll.Roll);
            rand -= roll.Gold * 0.01f;

            if (rand >= 0f && rand <= roll.Cash * 0.01f)
                reward.m_cash += RollCash(roll.Roll);
            rand -= roll.Cash * 0.01f;

            if (rand >= 0f && rand <= roll.XP * 0.01f)
                reward.m_XP += RollXP(roll.Roll);
        }
        return reward;
    }
    /// <summary>
    /// Returns a single roll's rewards
    /// </summary>
    public LootCrateReward Roll(int rollIdx)
    {
        LootCrateReward reward = new LootCrateReward();
        // Uses the same banding as Roll() for a single entry. rollIdx is an index into m_rolls,
        // not a Roll id, and an out-of-range index throws.
        float rand = UnityEngine.Random.value;
        var roll = m_rolls[rollIdx];

        if (rand <= roll.Car * 0.01f)
            reward.m_cars.Add(RollCar(roll.Roll));
        rand -= roll.Car * 0.01f;

        if (rand >= 0f && rand <= roll.Augment * 0.01f)
            reward.m_augments.Add(RollAugment(roll.Roll));
        rand -= roll.Augment * 0.01f;

        if (rand >= 0f && rand <= roll.Resource * 0.01f)
            reward.m_resources.Add(RollResource(roll.Roll));
        rand -= roll.Resource * 0.01f;

        if (rand >= 0f && rand <= roll.Gold * 0.01f)
            reward.m_gold += RollGold(roll.Roll);
        rand -= roll.Gold * 0.01f;

        if (rand >= 0f && rand <= roll.Cash * 0.01f)
            reward.m_cash += RollCash(roll.Roll);
        rand -= roll.Cash * 0.01f;

        if (rand >= 0f && rand <= roll.XP * 0.01f)
            reward.m_XP += RollXP(roll.Roll);

        return reward;
    }

    private CarData RollCar(int rollIdx)
    {
        // With no row whose Roll matches, Array.Find returns null and the Overridecar read below
        // throws.
        var data = Array.Find(m_carRolls, x => x.Roll == rollIdx);
        // An override names one specific model; an empty string or "None" sends the pick through
        // the tier roll instead.
        if (data.Overridecar != string.Empty && data.Overridecar != "None")
            return CarDatabase.GetByModel(data.Overridecar);

        float rand = UnityEngine.Random.Range(0f, 1f);
        // Tiers holds percentages with index 0 as tier 1. The walk starts at the highest tier and
        // stops once the draw goes negative. For Tiers [50, 30, 20] and a draw of 0.35, tier 3 is
        // passed, leaving 0.15, which falls in tier 2's band.
        for (int i = data.Tiers.Length - 1; i >= 0 && rand >= 0f; --i)
        {
            if (rand <= data.Tiers[i] * 0.01f)
            {
                List<CarData> cars = CarDatabase.GetAllByTierAndManufacturer(i + 1, data.MANUFACTURER);
                // If the chosen tier has no cars for this manufacturer, the subtraction below
                // takes the draw to zero or less. The loop then ends unless the draw sits exactly
                // on zero, and the fallback table is used.
                if (cars.Count != 0)
                    return cars[UnityEngine.Random.Range(0, cars.Count)];
            }
            rand -= data.Tiers[i] * 0.01f;
        }
        // Reached when no tier band matched or the matched tier was empty for this manufacturer.
        return RollCarFallback(Array.Find(m_carRollsFallback, x => x.Roll == rollIdx));
    }

    private CarData RollCarFallback(CarRollFallbackData data)
    {
        // Same tier walk as RollCar, but over cars of every manufacturer. Returns null when no
        // band matches or the chosen tier is empty.
        float rand = UnityEngine.Random.Range(0f, 1f);
        for (int i = data.Tiers.Length - 1; i >= 0 && rand >= 0f; --i)
        {
            if (rand <= data.Tiers[i] * 0.01f)
            {
                List<CarData> cars = CarDatabase.GetAllByTier(i + 1);
                if (cars.Count != 0)
                    return cars[UnityEngine.Random.Range(0, cars.Count)];
            }
            rand -= data.Tiers[i] * 0.01f;
        }
        return null;
    }

    private UpgradeAugmentsData RollAugment(int rollIdx)
    {
        // Categories are percentages with index 0 as category 1, walked from the last. A matching
        // category draws an upgrade type from Types, then asks CarUpgradesDatabase for augments of
        // that category, type and manufacturer.
        var data = Array.Find(m_augmentRolls, x => x.Roll == rollIdx);
        float rand = UnityEngine.Random.Range(0f, 1f);
        for (int i = data.Categories.Length - 1; i >= 0 && rand >= 0f; --i)
        {
            if (rand <= data.Categories[i] * 0.01f)
            {
                UpgradeAugmentsData[] augments = HutchSingleton<Game>.Get.CarUpgradesDatabase.GetAugments(i + 1, RollType(data.Types), data.MANUFACTURER);
                if (augments.Length != 0)
                    return augments[UnityEngine.Random.Range(0, augments.Length)];
            }
            rand -= data.Categories[i] * 0.01f;
        }
        // Runs when no band matched or the matching pool was empty.
        return RollAugmentFallback(data);
    }

    private UpgradeAugmentsData RollAugmentFallback(AugmentRollData data)
    {
        // Uses the separate Fallbackcategories and Fallbacktypes bands and drops the manufacturer
        // filter; null means nothing could be picked.
        float rand = UnityEngine.Random.Range(0f, 1f);
        for (int i = data.Fallbackcategories.Length - 1; i >= 0 && rand >= 0f; --i)
        {
            if (rand <= data.Fallbackcategories[i] * 0.01f)
            {
                UpgradeAugmentsData[] augments = HutchSingleton<Game>.Get.CarUpgradesDatabase.GetAugments(i + 1, RollType(data.Fallbacktypes));
                if (augments.Length != 0)
                    return augments[UnityEngine.Random.Range(0, augments.Length)];
            }
            rand -= data.Fallbackcategories[i] * 0.01f;
        }
        return null;
    }

    private CarUpgradeType RollType(float[] types)
    {
        // Walks the type percentages from the first entry. Position i maps to the CarUpgradeType
        // that EnumUtils.GetValue returns for that index. For Types [40, 60], a draw of 0.7 passes
        // the first band, leaves 0.3 and picks position 1. A draw beyond all bands, or an empty
        // array, yields Intake.
        float rand = UnityEngine.Random.value;
        for (int i = 0; i < types.Length && rand >= 0f; ++i)
        {
            if (rand <= types[i] * 0.01f)
                return EnumUtils.GetValue<CarUpgradeType>(i);
            rand -= types[i] * 0.01f;
        }
        return CarUpgradeType.Intake;
    }

    private UpgradeResourcesData RollResource(int rollIdx)
    {
        // Mirrors RollAugment over resource pools, falling back to RollResourceFallback when no
        // band matches or the pool is empty.
        var data = Array.Find(m_resourcesRolls, x => x.Roll == rollIdx);
        float rand = UnityEngine.Random.Range(0f, 1f);
        for (int i = data.Categories.Length - 1; i >= 0 && rand >= 0f; --i)
        {
            if (rand <= data.Categories[i] * 0.01f)
            {
                UpgradeResourcesData[] resources = HutchSingleton<Game>.Get.CarUpgradesDatabase.GetResources(i + 1, RollType(data.Types), data.MANUFACTURER);
                if (resources.Length != 0)
                    return resources[UnityEngine.Random.Range(0, resources.Length)];
            }
            rand -= data.Categories[i] * 0.01f;
        }
        return RollResourceFallback(data);
    }

    private UpgradeResourcesData RollResourceFallback(ResourceRollData data)
    {
        // Unfiltered resource fallback; returns null when nothing matches.
        float rand = UnityEngine.Random.Range(0f, 1f);
        for (int i = data.Fallbackcategories.Length - 1; i >= 0 && rand >= 0f; --i)
        {
            if (rand <= data.Fallbackcategories[i] * 0.01f)
            {
                UpgradeResourcesData[] resources = HutchSingleton<Game>.Get.CarUpgradesDatabase.GetResources(i + 1, RollType(data.Fallbacktypes));
                if (resources.Length != 0)
                    return resources[UnityEngine.Random.Range(0, resources.Length)];
            }
            rand -= data.Fallbackcategories[i] * 0.01f;
        }
        return null;
    }

    private int RollCash(int rollIdx)
    {
        // Amounts and Probs are parallel, and Probs must be at least as long as Amounts because it
        // is indexed by Amounts' length. The first band holding the draw sets the amount, and the
        // loop stops once that amount is nonzero. For Amounts [100, 500], Probs [70, 30] and a
        // draw of 0.8, the first band leaves 0.1, which picks 500. No match returns 0.
        int amount = 0;
        float rand = UnityEngine.Random.value;
        var data = Array.Find(m_cashRolls, x => x.Roll == rollIdx);
        for (int i = 0; amount == 0 && i < data.Amounts.Length; ++i)
        {
            if (rand <= data.Probs[i] * 0.01f)
                amount = data.Amounts[i];
            else
                rand -= data.Probs[i] * 0.01f;
        }
        return amount;
    }

    private int RollGold(int rollIdx)
    {
        // Same parallel Amounts/Probs walk as RollCash, over the gold table.
        int amount = 0;
        float rand = UnityEngine.Random.value;
        var data = Array.Find(m_goldRolls, x => x.Roll == rollIdx);
        for (int i = 0; amount == 0 && i < data.Amounts.Length; ++i)
        {
            if (rand <= data.Probs[i] * 0.01f)
                amount = data.Amounts[i];
            else
                rand -= data.Probs[i] * 0.01f;
        }
        return amount;
    }

    private int RollXP(int rollIdx)
    {
        // Same walk once more, over the XP table.
        int amount = 0;
        float rand = UnityEngine.Random.value;
        var data = Array.Find(m_XPRolls, x => x.Roll == rollIdx);
        for (int i = 0; amount == 0 && i < data.Amounts.Length; ++i)
        {
            if (rand <= data.Probs[i] * 0.01f)
                amount = data.Amounts[i];
            else
                rand -= data.Probs[i] * 0.01f;
        }
        return amount;
    }
}

/// <summary>
/// Container class for all the loot crate data
/// </summary>
public class LootCratesDatabase : MonoBehaviour
{
    /// <summary>
    /// Assigned in the Inspector; both lookups scan its Data list.
    /// </summary>
    [SerializeField]
    private LootCratesDatabaseAsset m_cratesData;

    public LootCrateData GetLootCrateByGuid(GUID id)
    {
        // Linear scan returning the first crate with this ID, or null when none matches.
        foreach (var item in m_cratesData.Data)
        {
            if (item.m_ID == id)
                return item;
        }
        return null;
    }

    public LootCrateData GetLootCrateByName(string name)
    {
        // Case-sensitive comparison on display name. The first crate with that name wins, and null
        // means no match.
        foreach (var item in m_cratesData.Data)
        {
            if (item.m_displayName == name)
                return item;
        }
        return null;
    }
}
