/*
 * Turns spreadsheet rows of per-car paint options into a sorted table of records. A CarPaints
 * asset holds the rows in dataArray. CarPaintsTable passes an enumerator over them to
 * CarPaintsTableRecordBuilder, whose Create makes one CarPaintRecord per row and resolves the
 * row's paint name through the PaintsTable given to the table. Records sort by car name, then
 * paint category, then paint area category. A CarPaintAreaCategoryPaintCategoryComparison built
 * from those three values lets a lookup match records without building one. The PaintsTable has to
 * exist first, because each paint is looked up while records are constructed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class CarPaintRecord : SortedQuickSheetRecord< CarPaintRecord >
{
	public CarPaintRecord( CarPaintsData data,
	                       PaintsTable paints_table )
	{
		m_key = data.Key;
		m_car = data.Car;
		// The paint name is resolved once here, so the record keeps the PaintRecord itself and
		// PaintRecord() needs no table later.
		m_paint_record = paints_table.GetRecord( data.Paint );
		m_paint_category = data.PAINTCATEGORY;
		m_paint_area_category = data.PAINTAREACATEGORY;
		m_cash_cost = data.Cashcost;
		m_gold_cost = data.Goldcost;
		m_factory = data.Factory;
	}

	public override string Key()
	{
		return m_key;
	}

	public PaintRecord PaintRecord()
	{
		return m_paint_record;
	}

	public PaintCategory PaintCategory()
	{
		return m_paint_category;
	}

	public PaintAreaCategory PaintAreaCategory()
	{
		return m_paint_area_category;
	}

	public bool FactoryOption()
	{
		return m_factory;
	}

	/// <summary>
	/// Key used for ordering and searching: car, area category and paint category only. Costs,
	/// paint and key take no part, so several options for one car in the same categories compare
	/// equal.
	/// </summary>
	public class CarPaintAreaCategoryPaintCategoryComparison : HeterogeneousRecordComparison
	{
		private string m_car;
		private PaintAreaCategory m_area_category;
		private PaintCategory m_category;

		public CarPaintAreaCategoryPaintCategoryComparison(string car, PaintAreaCategory area_category, PaintCategory category)
		{
			m_car = car;
			m_area_category = area_category;
			m_category = category;
		}

		/// <summary>
		/// The order is car name, then paint category, then area category, even though the
		/// constructor takes area before category. For example, two keys for the same car with
		/// categories 1 and 2 are decided by category alone, whatever their areas. Any other
		/// comparison type gives -1.
		/// </summary>
		public int CompareTo(HeterogeneousRecordComparison heterogeneous_comparison)
		{
			if(heterogeneous_comparison is CarPaintAreaCategoryPaintCategoryComparison)
			{
				var comparison = heterogeneous_comparison as CarPaintAreaCategoryPaintCategoryComparison;
				var result = m_car.CompareTo(comparison.m_car);
				if(result == 0)
				{
					result = m_category.CompareTo(comparison.m_category);
					if(result == 0)
					{
						result = m_area_category.CompareTo(comparison.m_area_category);
					}
				}
				return result;
			}
			else
			{
				return -1;
			}
		}
	}

	/// <summary>
	/// Both overloads build the same three-field key, so sorting records and searching by key
	/// follow one order.
	/// </summary>
	public override int CompareTo(CarPaintRecord rhs)
	{
		return CompareTo( new CarPaintAreaCategoryPaintCategoryComparison( rhs.m_car, rhs.m_paint_area_category, rhs.m_paint_category ) );
	}

	public override int CompareTo(HeterogeneousRecordComparison comparison)
	{
		return new CarPaintAreaCategoryPaintCategoryComparison( m_car, m_paint_area_category, m_paint_category ).CompareTo(comparison);
	}

	public int CashCost()
	{
		return m_cash_cost;
	}

	public int GoldCost()
	{
		return m_gold_cost;
	}
	
	[SerializeField] private string m_key;
	[SerializeField] private string m_car;
	[SerializeField] private PaintRecord m_paint_record;
	[SerializeField] private PaintCategory m_paint_category;
	[SerializeField] private PaintAreaCategory m_paint_area_category;
	[SerializeField] private int m_cash_cost;
	[SerializeField] private int m_gold_cost;
	[SerializeField] private bool m_factory;
}

[Serializable]
public class CarPaints : ScriptableObjectBase< CarPaintsData >
{
	/// <summary>
	/// An asset with no rows gets an empty array, so the table constructor's enumerator still works
	/// and yields an empty table.
	/// </summary>
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new CarPaintsData[0];
		}
	}
}

[Serializable]
public class CarPaintsData
{
	[SerializeField]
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


	[SerializeField]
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


	[SerializeField]
	private string paint;

	public string Paint
	{
		get
		{
			return paint;
		}
		set
		{
			this.paint = value;
		}
	}


	[SerializeField]
	private PaintCategory paintcategory;

	public PaintCategory PAINTCATEGORY
	{
		get
		{
			return paintcategory;
		}
		set
		{
			this.paintcategory = value;
		}
	}


	[SerializeField]
	private PaintAreaCategory paintareacategory;

	public PaintAreaCategory PAINTAREACATEGORY
	{
		get
		{
			return paintareacategory;
		}
		set
		{
			this.paintareacategory = value;
		}
	}


	[SerializeField]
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


	[SerializeField]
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


	[SerializeField]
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
public class CarPaintsTable : SortedQuickSheetTable< CarPaintRecord, CarPaintsData >
{
	public CarPaintsTable(
		CarPaints car_paints_data,
		PaintsTable paints_table) 
		:
		base( new CarPaintsTableRecordBuilder( ((IEnumerable<CarPaintsData>) car_paints_data.dataArray).GetEnumerator(), paints_table ) )
	{
	}
}

public class CarPaintsTableRecordBuilder : QuickSheetRecordBuilder< CarPaintRecord, CarPaintsData >
{
	private PaintsTable m_paints_table;

	public CarPaintsTableRecordBuilder(
		IEnumerator< CarPaintsData > data_enumerator,
		PaintsTable paints_table
	) : base( data_enumerator )
	{
		m_paints_table = paints_table;
	}

	public override CarPaintRecord Create(CarPaintsData data)
	{
		return new CarPaintRecord( data, m_paints_table );
	}
}
