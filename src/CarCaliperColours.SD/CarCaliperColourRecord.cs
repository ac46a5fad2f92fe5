using System;
using UnityEngine;


[Serializable]
public class CarCaliperColourRecord : SortedQuickSheetRecord< CarCaliperColourRecord >
{
	public CarCaliperColourRecord(CarCaliperColoursData data, ColoursTable colours)
	{
		m_key = data.Key;
		m_car = data.Car;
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

	public override int CompareTo(CarCaliperColourRecord rhs)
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
	private ColourRecord m_colour;

	[SerializeField]
	private int m_cash_cost;

	[SerializeField]
	private int m_gold_cost;

	[SerializeField]
	private bool m_factory;
}
