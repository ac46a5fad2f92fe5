using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's analytics events, by group, sent through HutchAnalytics to the default providers.
/// </summary>
public static class Analytics
{
	public static void CurrencySpent(string category, string item, int amount)
	{
		Log("CurrencySpent", "category", category, "item", item, "amount", amount);
	}

	public static class Car
	{
		public static void Customise(CarData carData, string key, string category, int cost)
		{
			Log("Car_Customise", "car", carData.ModelName, "key", key, "category", category, "cost", cost);
		}

		public static void Unlock(CarData carData)
		{
			Log("Car_Unlock", "car", carData.ModelName);
		}

		public static void Upgrade(CarData carData, CarUpgradeType upgradeType, int level, int cash)
		{
			Log("Car_Upgrade", "car", carData.ModelName, "type", upgradeType.ToString(), "level", level, "cash", cash);
		}
	}

	public static class FuelOut
	{
		public static void Error(int fuel, int cost)
		{
			Log("FuelOut_Error", "fuel", fuel, "cost", cost);
		}

		public static void FreeRefill()
		{
			Log("FuelOut_FreeRefill");
		}
	}

	public static class Race
	{
		public static void Start()
		{
			Log("Race_Start");
		}

		public static void Boost(float time, float mph, float distance, Vector3 position)
		{
			Log("Race_Boost", "time", time, "mph", mph, "distance", distance, "position", position.ToString());
		}

		public static void Complete(float time, int position, CarController.RevCounterResultType revCounter, CarSkillActionTracking skill,
			List<float> curveTimes, List<float> curveSpeeds, List<float> curveXPositions, List<float> curveZPositions, RaceEventReward reward)
		{
			Log("Race_Complete", "time", time, "position", position, "revCounter", revCounter.ToString(), "skillScore", skill.TotalScore(), "curvePoints", curveTimes.Count, "rewarded", reward != null);
		}

		public static void Restart(float time, int position, CarController.RevCounterResultType revCounter, CarSkillActionTracking skill)
		{
			Log("Race_Restart", "time", time, "position", position, "revCounter", revCounter.ToString(), "skillScore", skill.TotalScore());
		}

		public static void Quit(float time, int position, CarController.RevCounterResultType revCounter, CarSkillActionTracking skill)
		{
			Log("Race_Quit", "time", time, "position", position, "revCounter", revCounter.ToString(), "skillScore", skill.TotalScore());
		}
	}

	public static class Tier
	{
		public static void Unlock(int tier)
		{
			Log("Tier_Unlock", "tier", tier);
		}
	}

	public static class Tutorial
	{
		public static void Hub()
		{
			Log("Tutorial_Hub");
		}

		public static void Map()
		{
			Log("Tutorial_Map");
		}

		public static void Race()
		{
			Log("Tutorial_Race");
		}

		public static void RaceSelect()
		{
			Log("Tutorial_RaceSelect");
		}

		public static void RevCounter(CarController.RevCounterResultType revCounter)
		{
			Log("Tutorial_RevCounter", "revCounter", revCounter.ToString());
		}

		public static void FirstRaceComplete(float time, int position, CarController.RevCounterResultType revCounter, CarSkillActionTracking skill, RaceEventReward reward)
		{
			Log("Tutorial_FirstRaceComplete", "time", time, "position", position, "revCounter", revCounter.ToString(), "skillScore", skill.TotalScore(), "rewarded", reward != null);
		}

		public static void FirstRaceRestart()
		{
			Log("Tutorial_FirstRaceRestart");
		}

		public static void FirstRaceQuit(float time, int position, CarController.RevCounterResultType revCounter, CarSkillActionTracking skill)
		{
			Log("Tutorial_FirstRaceQuit", "time", time, "position", position, "revCounter", revCounter.ToString(), "skillScore", skill.TotalScore());
		}

		public static void Upgrade(CarData carData, CarUpgradeType upgradeType, int level, int cash)
		{
			Log("Tutorial_Upgrade", "car", carData.ModelName, "type", upgradeType.ToString(), "level", level, "cash", cash);
		}
	}

	// Name and value pairs become the event's attributes
	static void Log(string eventName, params object[] attributes)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		for (int i = 0; i + 1 < attributes.Length; i += 2)
		{
			dict[(string)attributes[i]] = attributes[i + 1];
		}
		HutchAnalytics.LogEvent(eventName, dict, HutchAnalytics.EAnalyticsProvider.k_eNone);
	}
}
