/*
 * Turns rows of per-car window colour options into a table sorted by car name.
 * CarWindowColoursTable passes an enumerator over a CarWindowColours asset's dataArray to
 * CarWindowColoursTableRecordBuilder. The builder makes one CarWindowColourRecord per row and
 * resolves its colour name through a ColoursTable. Records order and match on car name only,
 * through StringRecordComparison.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class CarWindowColourRecord : SortedQuickSheetRecord< CarWindowColourRecord >
{
	public CarWindowColourRecord(CarWindowColoursData data, ColoursTable colours)
	{
		m_key = data.Key;
		m_car = data.Car;
		// The ColoursTable must be built before this table, because each row's colour name is
		// turned into a ColourRecord here and the name is not kept.
		m_colour = colours.GetRecord( data.Colour );
		m_cash_cost = data.Cashcost;
		m_gold_cost = data.Goldcost;
		m_factory = data.Factory;
	}

	public ColourRecord Colour()
	{
		return m_colour;
	}

	public override string Key()
	{
		return m_key;
	}

	/// <summary>
	/// Sorting two records wraps the other record's car name and reuses the key-based overload, so
	/// both paths share one order.
	/// </summary>
	public override int CompareTo(CarWindowColourRecord rhs)
	{
		return CompareTo( new StringRecordComparison(rhs.m_car) );
	}

	/// <summary>
	/// Only the car name counts: two window colours for the same car compare as 0.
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
	private ColourRecord m_colour;

	[SerializeField]
	private int m_cash_cost;

	[SerializeField]
	private int m_gold_cost;

	[SerializeField]
	private bool m_factory;
}

[Serializable]
public class CarWindowColours : ScriptableObjectBase< CarWindowColoursData >
{
	/// <summary>
	/// An empty array replaces a missing one, so the table constructor's cast and enumeration work
	/// on an asset with no rows.
	/// </summary>
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new CarWindowColoursData[0];
		}
	}
}

[Serializable]
public class CarWindowColoursData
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
	private string colour;

	public string Colour
	{
		get
		{
			return colour;
		}
		set
		{
			this.colour = value;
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
public class CarWindowColoursTable : SortedQuickSheetTable< CarWindowColourRecord, CarWindowColoursData >
{
	public CarWindowColoursTable(CarWindowColours data, ColoursTable colours) 
		:
		base( new CarWindowColoursTableRecordBuilder( ((IEnumerable<CarWindowColoursData>)data.dataArray).GetEnumerator(), colours ) )
	{
	}
}

public class CarWindowColoursTableRecordBuilder : QuickSheetRecordBuilder< CarWindowColourRecord, CarWindowColoursData >
{
	private ColoursTable m_colours;

	public CarWindowColoursTableRecordBuilder(
		IEnumerator< CarWindowColoursData > data_enumerator,
		ColoursTable colours
	) : base( data_enumerator )
	{
		m_colours = colours;
	}

	/// <summary>
	/// Each row becomes a record resolved against the ColoursTable held by this builder.
	/// </summary>
	public override CarWindowColourRecord Create(CarWindowColoursData data)
	{
		return new CarWindowColourRecord( data, m_colours );
	}
}
