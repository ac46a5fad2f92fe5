/*
 * ScriptableObject holding every CarData plus per-tier lists built from them. ProcessCars sorts
 * AllCars by tier and then by SortingOrder, and appends each car to its tier's list in
 * DataPerTier. GetAllByTier reads those buckets without rebuilding them. CarDataList and
 * IntCarDataListDictionary give that dictionary of lists concrete serializable types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class CarDataList
{
    /// <summary>
    /// Wrapping the list in a serializable class lets it serve as the value type of the
    /// serializable dictionary.
    /// </summary>
    [SerializeField]
    public List<CarData> m_list = new List<CarData>();
}

[Serializable]
public class IntCarDataListDictionary : SerializableDictionary< int, CarDataList > {}

public class CarDatabaseAsset : ScriptableObject
{
	public List<CarData> AllCars = new List<CarData>();
	
	// Serialized data for later exporting to an asset bundle
	[SerializeField, HideInInspector]
 	IntCarDataListDictionary DataPerTier = new IntCarDataListDictionary();

	public void ProcessCars()
	{
		// Example: cars (tier 2, order 1), (tier 1, order 5) and (tier 1, order 3) end up as
		// (1,3), (1,5), (2,1).
		AllCars.Sort(
			delegate(CarData x, CarData y)
			{
				if (x.Tier != y.Tier )
					return x.Tier.CompareTo(y.Tier);

				return x.SortingOrder.CompareTo(y.SortingOrder);
			});

		int count = AllCars.Count;
		for( int car_index = 0; car_index < count; ++ car_index )
		{
			CarData car_data = AllCars[ car_index ];
		
			int tier = car_data.Tier;
		
			// Add the tier array if doesn't exists yet
			if( ! DataPerTier.ContainsKey( tier ) )
			{
				DataPerTier.Add( tier, new CarDataList() );
			}

			// Because AllCars was sorted first, each tier list keeps SortingOrder order.
			DataPerTier[ tier ].m_list.Add( car_data );
		}
	}

	public List<CarData> GetAllByTier( int tier )
	{
		if (DataPerTier.ContainsKey(tier))
		{
			return DataPerTier[ tier ].m_list;
		}

		return new List<CarData>();
	}
}
