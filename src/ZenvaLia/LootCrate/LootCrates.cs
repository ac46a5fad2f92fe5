using System.Collections.Generic;

/// <summary>
/// Houses a roll's reward values along with the ability to dynamically update a reward while it's in progress
/// </summary>
public class LootCrateReward
{
    /// <summary>
    /// Cash, gold and XP are summed over every roll. The lists get one entry per winning roll, and
    /// a car, augment or resource draw that finds nothing adds null.
    /// </summary>
    public int m_cash;
    public int m_gold;
    public int m_XP;
    public List<CarData> m_cars = new List<CarData>();
    public List<UpgradeAugmentsData> m_augments = new List<UpgradeAugmentsData>();
    public List<UpgradeResourcesData> m_resources = new List<UpgradeResourcesData>();
}
