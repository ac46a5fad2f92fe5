/*
 * Turns rows of per-car wheel model options into a table sorted by car name. CarWheelsTable gives
 * CarWheelsTableRecordBuilder an enumerator over a CarWheels asset's dataArray. The builder makes
 * one CarWheelRecord per row, resolving the Wheelmodel name through a WheelModelsTable. Ordering
 * and searches use the car name alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CarWheelRecord : SortedQuickSheetRecord< CarWheelRecord >
{
	public CarWheelRecord(CarWheelsData data, WheelModelsTable wheels)
	{
		m_key = data.Key;
		m_car = data.Car;
		// The wheel model is looked up by name once, so the WheelModelsTable has to be built
		// before this table and Wheel() returns the stored record.
		m_wheel = wheels.GetRecord( data.Wheelmodel );
		m_cash_cost = data.Cashcost;
		m_gold_cost = data.Goldcost;
		m_factory = data.Factory;
	}

	public WheelModelRecord Wheel()
	{
		return m_wheel;
	}

	public override string Key()
	{
		return m_key;
	}

	/// <summary>
	/// Compares by car name only; wheel, costs and factory flag play no part, so options for one
	/// car are equal in the sort.
	/// </summary>
	public override int CompareTo(CarWheelRecord rhs)
	{
		return CompareTo( new StringRecordComparison(rhs.m_car) );
	}

	public override int CompareTo(HeterogeneousRecordComparison comparison)
	{
		return new StringRecordComparison(m_car).CompareTo( comparison );
	}

	public int CashCost()
	{
		return m_cash_cost;
	}

	public int GoldCost()
	{
		return m_gold_cost;
	}

	public bool FactoryOption()
	{
		return m_factory;
	}
	
	[SerializeField]
	private string m_key;

	[SerializeField]
	private string m_car;

	[SerializeField]
	private WheelModelRecord m_wheel;

	[SerializeField]
	private int m_cash_cost;

	[SerializeField]
	private int m_gold_cost;

	[SerializeField]
	private bool m_factory;
}

[Serializable]
public class CarWheels : ScriptableObjectBase< CarWheelsData >
{
	/// <summary>
	/// Guarantees a non-null dataArray, since the table constructor enumerates it directly; no rows
	/// means an empty table.
	/// </summary>
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new CarWheelsData[0];
		}
	}
}

[Serializable]
public class CarWheelsData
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
	private string wheelmodel;

	public string Wheelmodel
	{
		get
		{
			return wheelmodel;
		}
		set
		{
			this.wheelmodel = value;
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
public class CarWheelsTable : SortedQuickSheetTable< CarWheelRecord, CarWheelsData >
{
	/// <summary>
	/// The row array is cast to IEnumerable to obtain a typed enumerator for the builder.
	/// </summary>
	public CarWheelsTable(CarWheels data, WheelModelsTable wheels) 
		:
		base( new CarWheelsTableRecordBuilder( ((IEnumerable<CarWheelsData>)data.dataArray).GetEnumerator(), wheels ) )
	{
	}
}

public class CarWheelsTableRecordBuilder : QuickSheetRecordBuilder< CarWheelRecord, CarWheelsData >
{
	private WheelModelsTable m_wheels;

	public CarWheelsTableRecordBuilder(
		IEnumerator< CarWheelsData > data_enumerator,
		WheelModelsTable wheels
	) : base( data_enumerator )
	{
		m_wheels = wheels;
	}

	/// <summary>
	/// Every record made by this builder is resolved against the single WheelModelsTable it was
	/// given.
	/// </summary>
	public override CarWheelRecord Create(CarWheelsData data)
	{
		return new CarWheelRecord( data, m_wheels );
	}
}
