/*
 * Static read-only gateway to the CarDatabaseAsset stored under Resources as CarDatabase. The
 * static constructor loads it once, on first use of any member, and logs an error if it is
 * missing. Each lookup then reads the asset's AllCars list or its per-tier buckets. Lookups by
 * GUID or model name scan linearly and return the first match, or null with a logged error.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Assertions;

public static class CarDatabase
{
	private const string ResourceName = "CarDatabase";

	static CarDatabaseAsset Asset;

	static CarDatabase()
	{
		Asset = Resources.Load<CarDatabaseAsset>(ResourceName);
		
		if (Asset == null)
		{
			Debug.LogError(Topic.Cars, "Failed to load CarDatabaseAsset resource {0}", ResourceName.Quote());
			return;
		}
		
		Debug.Log(Topic.Cars, "Loaded resource {0}", ResourceName.Quote());
	}

	public static int Count
	{
		get
		{
            return Asset.AllCars.Count;
		}
	}

	public static IEnumerable<CarData> All()
	{
		return Asset.AllCars;
	}

	public static CarData Get(int index)
	{
		// No bounds check here; the index follows AllCars order.
		return Asset.AllCars[index];
	}

	public static CarData GetByGuid(GUID guid)
	{
		int count = Asset.AllCars.Count;
		for (var i = 0; i < count; i++)
		{
			var car_data = Asset.AllCars[i];
			if (car_data.Guid == guid)
			{
				return car_data;
			}
		}

		Debug.LogError(Topic.Cars, "Can't find data for car with GUID {0}", guid.ToString());

		return null;
	}

	public static CarData GetByModel(string name)
	{
		int count = Asset.AllCars.Count;
		for (var i = 0; i < count; i++)
		{
			var car_data = Asset.AllCars[i];
			if (car_data.ModelName == name)
			{
				return car_data;
			}
		}

		Debug.LogError(Topic.Cars, "Can't find data for car with model name {0}", name.Quote());
		return null;
	}

	public static List<CarData> GetAllByTierAndManufacturer(int tier, Manufacturer manufacturer)
	{
		var car_datas = GetAllByTier(tier);
		if (car_datas != null)
		{
			// FindAll builds a new list, so the result can be changed without touching the tier
			// bucket.
			return car_datas.FindAll(car_data => car_data.Manufacturer == manufacturer);
		}

		return new List<CarData>();
	}

	/// <summary>
	/// Cars with a cost of zero are skipped; if the list is empty or every cost is zero, the result
	/// stays int.MaxValue.
	/// </summary>
	public static int GetCheapestCarCost()
	{
		int lowest = int.MaxValue;
        for(int i = 0; i < Asset.AllCars.Count; i++)
		{
			int cost = Asset.AllCars[i].Cost;
			if(cost != 0 && cost < lowest)
			{
				lowest = cost;
			}
		}
		return lowest;
	}

	/// <summary>
	/// For a known tier this returns the asset's own bucket list, so changing it changes the
	/// database; an unknown tier gives a fresh empty list.
	/// </summary>
	public static List<CarData> GetAllByTier(int tier)
	{
		return Asset.GetAllByTier(tier);
	}

	/// <summary>
	/// Names follow AllCars order, and duplicates are kept.
	/// </summary>
	public static List<string> ModelNames()
	{
		List<string> names = new List<string>();

		int count = Asset.AllCars.Count;
		for( int i = 0; i < count; ++i )
		{
			names.Add(Asset.AllCars[i].ModelName );
		}
		return names;
	}

	public static List<string> DisplayNames()
	{
		List<string> names = new List<string>();

		int count = Asset.AllCars.Count;
		for( int i = 0; i < count; ++i )
		{
			names.Add(Asset.AllCars[i].DisplayName );
		}
		return names;
	}
}
