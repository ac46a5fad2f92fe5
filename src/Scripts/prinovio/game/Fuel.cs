using System;
using UnityEngine;

/// <summary>
/// The fuel races cost: pips kept in the save that refill one at a time, a pip each replenish time
/// after the tank was last below full. The permanent fuel upgrade gives a bigger tank.
/// </summary>
public class Fuel
{
	#region Constants

	const int k_maxFuel = 5;
	const int k_upgradedMaxFuel = 10;
	const int k_fuelReplenishTimeSecs = 10 * 60;

	#endregion

	#region Properties

	Save.FuelSaveData SaveData
	{
		get { return HutchSaveManager<Save>.Current.Fuel; }
	}

	public bool IsUpgraded
	{
		get { return SaveData.PermanentFuelUpgrade; }
		set { SaveData.PermanentFuelUpgrade = value; }
	}

	#endregion

	#region Functions

	public int MaxFuel()
	{
		return IsUpgraded ? k_upgradedMaxFuel : k_maxFuel;
	}

	public int FuelReplenishTime()
	{
		return k_fuelReplenishTimeSecs;
	}

	public int GetFuel()
	{
		Replenish();
		return SaveData.FuelPips;
	}

	public bool CanSpendFuel(int amount)
	{
		return GetFuel() >= amount;
	}

	public void SpendFuel(int amount)
	{
		if (GetFuel() >= MaxFuel())
		{
			// The refill clock starts when the tank drops below full
			SaveData.LastFuelPipSpendTime = TimeUtils.UtcNow.ToUnixTimestamp();
		}
		SaveData.FuelPips -= amount;
	}

	public void AddFuel(int amount)
	{
		SaveData.FuelPips = GetFuel() + amount;
	}

	public void TutorialRefillFuel()
	{
		AddFuel(MaxFuel() - GetFuel());
	}

	public TimeSpan TimeUntilFuelAdded()
	{
		if (GetFuel() >= MaxFuel())
		{
			return TimeSpan.Zero;
		}
		int secondsLeft = SaveData.LastFuelPipSpendTime + k_fuelReplenishTimeSecs - TimeUtils.UtcNow.ToUnixTimestamp();
		return TimeSpan.FromSeconds(Mathf.Max(secondsLeft, 0));
	}

	// Adds the pips refilled since the last one, a new save starts full
	void Replenish()
	{
		Save.FuelSaveData fuel = SaveData;
		if (fuel.FuelPips < 0)
		{
			fuel.FuelPips = MaxFuel();
		}
		if (fuel.FuelPips < MaxFuel())
		{
			int now = TimeUtils.UtcNow.ToUnixTimestamp();
			int pips = (now - fuel.LastFuelPipSpendTime) / k_fuelReplenishTimeSecs;
			if (pips > 0)
			{
				fuel.FuelPips = Mathf.Min(fuel.FuelPips + pips, MaxFuel());
				fuel.LastFuelPipSpendTime += pips * k_fuelReplenishTimeSecs;
			}
		}
	}

	#endregion
}
