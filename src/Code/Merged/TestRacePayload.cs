using System.Collections.Generic;

/// <summary>
/// What the test race screen asks for (car, track, upgrade level per type, driver) and the last
/// result the race recorded into it
/// </summary>
public class TestRacePayload
{
    public CarData CarData;
    public string TrackName;
    public int[] CarUpgradeLevelsPerType = new int[EnumUtils.Count<CarUpgradeType>()];
    public bool PlayerControlled;
    public string SavePath;

    public string LastCarModel;
    public float LastTime;
    public float LastTimeToSixty;
    public float LastTimeToHundred;
    public float LastDistance;
    public float LastTopSpeed;

    public string CarModelName
    {
        get { return CarData != null ? CarData.ModelName : string.Empty; }
    }

    public string GetUpgradesString()
    {
        List<string> levels = new List<string>();
        foreach (int level in CarUpgradeLevelsPerType)
        {
            levels.Add(level.ToString());
        }
        return string.Join("-", levels.ToArray());
    }

    public float GetTorqueUpgradePercent()
    {
        return GetUpgradePercent(false);
    }

    public float GetBoostUpgradePercent()
    {
        return GetUpgradePercent(true);
    }

    // Starts a new last result for this car
    public void RaceStarted()
    {
        LastCarModel = CarModelName;
        LastTime = 0f;
        LastTimeToSixty = 0f;
        LastTimeToHundred = 0f;
        LastDistance = 0f;
        LastTopSpeed = 0f;
    }

    // The chosen levels against the stages the car has, of the boost upgrade or of the others
    private float GetUpgradePercent(bool boost)
    {
        CarUpgrades upgrades = Game.Get.CarUpgradesDatabase.GetUpgradesForModel(CarModelName);
        int sum = 0;
        int max = 0;
        if (upgrades != null)
        {
            foreach (CarUpgradeType upgradeType in EnumUtils.GetValues<CarUpgradeType>())
            {
                if ((upgradeType == CarUpgradeType.Boost) == boost)
                {
                    sum += CarUpgradeLevelsPerType[(int)upgradeType];
                    max += upgrades.GetUpgradeStages(upgradeType).Length;
                }
            }
        }
        return (max > 0) ? ((float)sum / (float)max) : 0.0f;
    }
}
