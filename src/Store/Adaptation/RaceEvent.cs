/*
 * Holds the settings for one race event as an asset: the player car override, opponent count, grid
 * layout, upgrade and throttle ranges, racing-line tuning and fuel cost. RaceController reads it
 * when it spawns and places the cars.
 */
using UnityEngine;

public class RaceEvent : ScriptableObject
{
    [Header("Event")]
    public GUID ID;
    public string TrackScene;
    public int BossIndex;

    [Header("Player")]
    public CarVariant PlayerCarVariant;
    public float PlayerUpgradePercent;
    public int NumRandomizedOpponents;
    public CarVariant[] OpponentCarVariants;
    public float OpponentForwardTorqueFrontBase;
    public float OpponentForwardTorqueRearBase;
    public float OpponentForwardTorqueFrontUpgraded;
    public float OpponentForwardTorqueRearUpgraded;
    public float BackOpponentUpgradePercent;
    public float FrontOpponentUpgradePercent;
    public float RacingLineOutsideWeighting;
    public float RacingLineInsideWeighting;
    /// <summary>
    /// Spline distance where the player starts; opponent grid distances are added on top of it.
    /// </summary>
    public float SplineStartDist = 5f;
    public int EasyDifficultyPP = 300;
    public int MediumDifficultyPP = 200;
    /// <summary>
    /// A value of -1 presumably leaves the difficulty alone, but only the default is given here.
    /// </summary>
    public int DifficultyOverride = -1;
    public int FuelCost = 1;

    [Header("Opponents")]
    public int NumOpponents = 9;
    public float OpponentGridWidth = 10f;
    public float OpponentGridSpacing = 20f;

    [Header("Upgrades")]
    public float BackOpponentThrottle = 0.4f;
    public float FrontOpponentThrottle = 0.6f;

    [Header("Racing Line")]
    public float RacingLineOutsideLookAhead = 50f;
    public float RacingLineInsideLookAhead = 5f;
    public float RacingLineDamping = 5f;

    /// <summary>
    /// Loads the asset at "Events/&lt;name&gt;" from Resources. It logs an error and returns null
    /// if the asset is not found.
    /// </summary>
    public static RaceEvent Load(string eventName)
    {
        string resourcePath = "Events/{0}".Args(eventName);
        RaceEvent raceEvent = Resources.Load<RaceEvent>(resourcePath);
        if (raceEvent == null)
            Debug.LogError(Topic.Events, "Failed to load RaceEvent resource {0}", resourcePath.Quote(false, false));
        return raceEvent;
    }
}
