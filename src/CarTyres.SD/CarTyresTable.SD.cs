/*
 * Turns rows of per-car tyre options into a table sorted by car name. CarTyresTable passes an
 * enumerator over a CarTyres asset's dataArray to CarTyresTableRecordBuilder, which makes a
 * CarTyreRecord per row and resolves the tyre name through a TyreModelsTable. Ordering and
 * searches use only the car name, through StringRecordComparison.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CarTyreRecord : SortedQuickSheetRecord< CarTyreRecord >
{
	public CarTyreRecord(CarTyresData data, TyreModelsTable tyre_models)
	{
		m_key = data.Key;
		m_car = data.Car;
		// The TyreModelsTable must already be built, since the tyre name is resolved here and only
		// the TyreModelRecord is kept.
		m_tyre = tyre_models.GetRecord( data.Tyre );
		m_cash_cost = data.Cashcost;
		m_gold_cost = data.Goldcost;
		m_factory = data.Factory;
	}

	public TyreModelRecord Tyre()
	{
		return m_tyre;
	}

	public override string Key()
	{
		return m_key;
	}

	/// <summary>
	/// Records compare by car name alone, so all tyre options for one car compare equal and sit
	/// next to each other once sorted.
	/// </summary>
	public override int CompareTo(CarTyreRecord rhs)
	{
		return CompareTo( new StringRecordComparison(rhs.m_car) );
	}

	/// <summary>
	/// Wraps this record's car name, so record-to-record sorting and key searches share one order.
	/// </summary>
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
	private TyreModelRecord m_tyre;

	[SerializeField]
	private int m_cash_cost;

	[SerializeField]
	private int m_gold_cost;

	[SerializeField]
	private bool m_factory;
}

[Serializable]
public class CarTyres : ScriptableObjectBase< CarTyresData >
{
	/// <summary>
	/// A null array is replaced by an empty one. Without this, casting null and calling
	/// GetEnumerator in the table constructor would throw, so an asset with no rows now gives an
	/// empty table.
	/// </summary>
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new CarTyresData[0];
		}
	}
}

[Serializable]
public class CarTyresData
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
	private string tyre;

	public string Tyre
	{
		get
		{
			return tyre;
		}
		set
		{
			this.tyre = value;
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
public class CarTyresTable : SortedQuickSheetTable< CarTyreRecord, CarTyresData >
{
	public CarTyresTable(CarTyres data, TyreModelsTable tyres) 
		:
		base( new CarTyresTableRecordBuilder( ((IEnumerable<CarTyresData>)data.dataArray).GetEnumerator(), tyres ) )
	{
	}
}

public class CarTyresTableRecordBuilder : QuickSheetRecordBuilder< CarTyreRecord, CarTyresData >
{
	private TyreModelsTable m_tyres;

	public CarTyresTableRecordBuilder(
		IEnumerator< CarTyresData > data_enumerator,
		TyreModelsTable tyres
	) : base( data_enumerator )
	{
		m_tyres = tyres;
	}

	public override CarTyreRecord Create(CarTyresData data)
	{
		return new CarTyreRecord( data, m_tyres );
	}
}
