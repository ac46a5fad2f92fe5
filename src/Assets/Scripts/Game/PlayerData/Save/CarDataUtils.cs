/*
 * Derives values from a saved car. CalculatePP adds the PP of every completed upgrade stage to the
 * model's base PP, using the upgrade tables looked up by model name. ComposeUpgradeString encodes
 * each upgrade type's level as a comma-separated list. A null save, an unknown car GUID or a model
 * with no upgrades falls back to 0 PP or to base PP.
 */
using UnityEngine.Assertions;
using Hutch.Core;

public sealed class CarDataUtils
{
    /// <summary>
    /// Returns 0 for a null save or for a GUID not found in CarDatabase.
    /// </summary>
    public static int CalculatePP(Save.CarSaveData carSaveData)
    {
        if (carSaveData != null)
        {
            var carData = CarDatabase.GetByGuid (carSaveData.CarDataGuid);

            if (carData != null)
                return CalculatePP (carData, carSaveData);
        }
        return 0;
    }

    /// <summary>
    /// Without save data, or when the model has no upgrade tables, the result is just BasePP.
    /// </summary>
    public static int CalculatePP( CarData carData, Save.CarSaveData carSaveData = null )
    {
        int pp = carData.BasePP;
        
        CarUpgrades upgrades = HutchSingleton<Game>.Get.CarUpgradesDatabase.GetUpgradesForModel (carData.ModelName);
        
        if (upgrades != null && carSaveData != null)
        {
            foreach (var pair in carSaveData.UpgradeLevels)
            {
                CarUpgradeStage[] upgradeStage = upgrades.GetUpgradeStages(pair.Key);
                if (upgradeStage != null)
                {
                    // Level counts finished stages, so level 2 adds stage 0 and stage 1; e.g. base
                    // 100 with stage PP of 10 and 15 gives 125.
                    int previousUpgrades = pair.Value.Level;
                    for (int i = 0; i < previousUpgrades; i++)
                    {
                        pp += upgradeStage[i].PP;
                    }
                }
            }
        }

        return pp;
    }

    public static string ComposeUpgradeString(Save.CarSaveData carSaveData)
    {
		string upgradeString = string.Empty;
	    // Types are visited in enum declaration order, which fixes the position of each number in
	    // the string.
	    CarUpgradeType[] allUpgradeTypes = (CarUpgradeType[])System.Enum.GetValues(typeof(CarUpgradeType));
        for(int i = 0; i < allUpgradeTypes.Length; i++)
        {
            int level = 0;
            CarUpgradeType upgradeType = allUpgradeTypes[i];
			if (carSaveData != null && carSaveData.UpgradeLevels.ContainsKey (upgradeType))
			{
				var upgrade_level = carSaveData.UpgradeLevels[upgradeType];
				level = upgrade_level.Level;
			}

			if (string.IsNullOrEmpty( upgradeString ) == false)
			{
				upgradeString += ",";
			}

          	// Levels are written one-based, and missing types count as level 0; e.g. three types
          	// at level 0, level 2 and missing give 1,3,1.
          	upgradeString += (level + 1);
        }
		return upgradeString;
    }
}
