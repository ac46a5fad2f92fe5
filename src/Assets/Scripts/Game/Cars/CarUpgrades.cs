/*
 * Describes upgrade costs and effects for one car. Each CarUpgradeStage holds one stage's cash and
 * gold prices, delivery time, torque and PP gain, augment slots and required resources, and
 * CarUpgrades keeps one stage array per upgrade type. GetUpgradeStages maps a CarUpgradeType to
 * its array, and returns null with a logged error for any value it has no case for. The Info, Warn
 * and Error helpers tag every log message with the Cars topic.
 */
using UnityEngine;
using System;

[Serializable]
public class CarUpgradeStage 
{
	public int StartUpgradeCash = 0;
	public int DeliveryTime = 0;
	public int SkipUpgradeGold = 0;
	public int BuyAndUpgradeCash = 0;
	public float Torque = 0;
	public int PP = 0;
	public int AugmentSlots = 0;
	public int[] AugmentCategories;
	public Manufacturer AugmentManufacturer;

	/// <summary>
	/// The arrays are stored as the given references, so later changes to the caller's arrays show
	/// through here.
	/// </summary>
	public CarUpgradeStage( int startCost, int deliveryTime, int skipGold, int buyCash, float torque, int pp, int slots, int[] augmentCategories, Manufacturer manufacturer, GUID[] resourcesIds, string[] resourcesNames, int[] resourcesAmounts )
	{	
	    StartUpgradeCash = startCost;
		DeliveryTime = deliveryTime;
		SkipUpgradeGold = skipGold;
		BuyAndUpgradeCash = buyCash;
		Torque = torque;
		PP = pp;
		AugmentSlots = slots;
		AugmentCategories = augmentCategories;
		AugmentManufacturer = manufacturer;
		ResourcesIDs = resourcesIds;
		ResourcesNames = resourcesNames;
		ResourcesAmounts = resourcesAmounts;
	}

	public GUID[] ResourcesIDs;
	public string[] ResourcesNames;
	public int[] ResourcesAmounts;

}

[Serializable]
public class CarUpgrades 
{

    private const Topic LogTopic = Topic.Cars;
    
	/// <summary>
	/// Each array is indexed by stage; CarDataUtils sums entries 0 to level minus 1 for a given
	/// upgrade level.
	/// </summary>
	public CarUpgradeStage[] Intake;
	public CarUpgradeStage[] Exhaust;
	public CarUpgradeStage[] Engine;
	public CarUpgradeStage[] Boost;
	public CarUpgradeStage[] Gearbox;
	public CarUpgradeStage[] Tyres;

    public CarUpgradeStage[] GetUpgradeStages(CarUpgradeType type)
    {
        switch(type)
        {
            case CarUpgradeType.Intake:     return Intake;
            case CarUpgradeType.Exhaust:    return Exhaust;
            case CarUpgradeType.Engine:     return Engine;
            case CarUpgradeType.Boost:      return Boost;
            case CarUpgradeType.Gearbox:    return Gearbox;
            case CarUpgradeType.Tyres:      return Tyres;
        }

        // Only reached for a value without a case above; callers get null and must check for it.
        Error("Unknown car upgrade type {0}", type.Quote());
        return null;
    }

    void Info(string format, params object[] args)
    {
        Debug.Log(LogTopic, format, args);
    }

    void Warn(string format, params object[] args)
    {
        Debug.LogWarning(LogTopic, format, args);
    }

    void Error(string format, params object[] args)
    {
        Debug.LogError(LogTopic, format, args);
    }
}
