/*
 * Turns rows of per-car ride height options into a sorted table. CarRideHeightsTable hands an
 * enumerator over a CarRideHeights asset's dataArray to CarRideHeightsTableRecordBuilder, which
 * makes a CarRideHeightRecord per row and resolves the row's ride height name through a
 * RideHeightsTable. Records sort by car name, then by the lowest and then the highest value of the
 * resolved ride height. A search can also use a plain StringRecordComparison, which matches on car
 * name only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class CarRideHeightRecord : SortedQuickSheetRecord< CarRideHeightRecord >
{
	public CarRideHeightRecord(CarRideHeightsData data, RideHeightsTable ride_heights)
	{
		m_key = data.Key;
		m_car = data.Car;
		// Resolved once at construction. Sorting later calls Lowest and Highest on this record, so
		// it must be non-null for every row that takes part in a full comparison.
		m_ride_height = ride_heights.GetRecord( data.Rideheight );
		m_cash_cost = data.Cashcost;
		m_gold_cost = data.Goldcost;
		m_factory = data.Factory;
	}

	public RideHeightRecord RideHeight()
	{
		return m_ride_height;
	}

	public bool FactoryOption()
	{
		return m_factory;
	}
	
	public override string Key()
	{
		return m_key;
	}

	public override int CompareTo(CarRideHeightRecord rhs)
	{
		return CompareTo(
			new CarRideHeightRecord.CarRideHeightComparison(rhs)
		);
	}

	/// <summary>
	/// Chooses the order from the comparison type. A CarRideHeightComparison gets the full car,
	/// lowest, highest order, while any other type is compared by car name alone through
	/// StringRecordComparison.
	/// </summary>
	public override int CompareTo(HeterogeneousRecordComparison comparison)
	{
		if(comparison is CarRideHeightComparison)
		{
			return new CarRideHeightComparison(this).CompareTo(comparison);
		}
		else
		{
			return new StringRecordComparison(m_car).CompareTo(comparison);
		}	
	}

	public int CashCost()
	{
		return m_cash_cost;
	}

	public int GoldCost()
	{
		return m_gold_cost;
	}
	
	/// <summary>
	/// Holds a reference to the whole record rather than its fields, so the ride height values are
	/// read when the comparison runs.
	/// </summary>
	public class CarRideHeightComparison : HeterogeneousRecordComparison
	{
		private CarRideHeightRecord m_record;

		public CarRideHeightComparison(CarRideHeightRecord record)
		{
			m_record = record;
		}

		/// <summary>
		/// For one car, a smaller lowest value decides at once and highest is never checked; only
		/// when both lowest values are equal do the highest values decide. A comparison of another
		/// type gives -1.
		/// </summary>
		public int CompareTo( HeterogeneousRecordComparison heterogeneous_comparison )
		{
			if(heterogeneous_comparison is CarRideHeightComparison)
			{
				var comparison = heterogeneous_comparison as CarRideHeightComparison;
				var result = m_record.m_car.CompareTo( comparison.m_record.m_car );
				if(result == 0)
				{
					result = m_record.RideHeight().Lowest().CompareTo(comparison.m_record.RideHeight().Lowest());
					if(result == 0)
					{
						return m_record.RideHeight().Highest().CompareTo(comparison.m_record.RideHeight().Highest());
					}
					else
					{
						return result;
					}
				}
				else
				{
					return result;
				}
			}
			else
			{
				return -1;
			}
		}
	}

	[SerializeField]
	private string m_key;

	[SerializeField]
	private string m_car;

	[SerializeField]
	private RideHeightRecord m_ride_height;

	[SerializeField]
	private int m_cash_cost;

	[SerializeField]
	private int m_gold_cost;

	[SerializeField]
	private bool m_factory;
}

[Serializable]
public class CarRideHeights : ScriptableObjectBase< CarRideHeightsData >
{
	/// <summary>
	/// Keeps dataArray non-null so the table constructor can enumerate it; an asset with no rows
	/// yields an empty table.
	/// </summary>
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new CarRideHeightsData[0];
		}
	}
}

[Serializable]
public class CarRideHeightsData
{
	[UnityEngine.SerializeField]
	private string key;

	public string Key
	{
		get
		{
			return key;
		}
		set
		{
			this.key = value;
		}
	}
	

	[UnityEngine.SerializeField]
	private string car;

	public string Car
	{
		get
		{
			return car;
		}
		set
		{
			this.car = value;
		}
	}
	

	[UnityEngine.SerializeField]
	private string rideheight;

	public string Rideheight
	{
		get
		{
			return rideheight;
		}
		set
		{
			this.rideheight = value;
		}
	}

	[UnityEngine.SerializeField]
	private int cashcost;

	public int Cashcost
	{
		get
		{
			return cashcost;
		}
		set
		{
			this.cashcost = value;
		}
	}

	[UnityEngine.SerializeField]
	private int goldcost;

	public int Goldcost
	{
		get
		{
			return goldcost;
		}
		set
		{
			this.goldcost = value;
		}
	}
	

	[UnityEngine.SerializeField]
	private bool factory;

	public bool Factory
	{
		get
		{
			return factory;
		}
		set
		{
			this.factory = value;
		}
	}
}


[Serializable]
public class CarRideHeightsTable : SortedQuickSheetTable< CarRideHeightRecord, CarRideHeightsData >
{
	public CarRideHeightsTable(CarRideHeights data, RideHeightsTable ride_heights) 
		:
		base( new CarRideHeightsTableRecordBuilder( ((IEnumerable<CarRideHeightsData>) data.dataArray).GetEnumerator(), ride_heights ) )
	{
	}
}

public class CarRideHeightsTableRecordBuilder : QuickSheetRecordBuilder< CarRideHeightRecord, CarRideHeightsData >
{
	private RideHeightsTable m_ride_heights;

	public CarRideHeightsTableRecordBuilder(
		IEnumerator< CarRideHeightsData > data_enumerator,
		RideHeightsTable ride_heights
	) : base( data_enumerator )
	{
		m_ride_heights = ride_heights;
	}

	public override CarRideHeightRecord Create(CarRideHeightsData data)
	{
		return new CarRideHeightRecord( data, m_ride_heights );
	}
}
