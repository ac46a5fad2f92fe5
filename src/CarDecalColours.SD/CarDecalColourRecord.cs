using System;
using UnityEngine;


[Serializable]
public class CarDecalColourRecord : SortedQuickSheetRecord< CarDecalColourRecord >
{
	public CarDecalColourRecord(CarDecalColoursData data, ColoursTable colours)
	{
		m_key = data.Key;
		m_car = data.Car;
		m_colour1 = colours.GetRecord( data.Colour1 );
		m_colour2 = colours.GetRecord( data.Colour2 );
		m_colour3 = colours.GetRecord( data.Colour3 );
		m_colour4 = colours.GetRecord( data.Colour4 );
		m_opacity1 = data.Opacity1;
		m_opacity2 = data.Opacity2;
		m_opacity3 = data.Opacity3;
		m_opacity4 = data.Opacity4;
		m_cash_cost = data.Cashcost;
		m_gold_cost = data.Goldcost;
		m_factory = data.Factory;
	}

	public ColourRecord Colour1()
	{
		return m_colour1;
	}

	public ColourRecord Colour2()
	{
		return m_colour2;
	}

	public ColourRecord Colour3()
	{
		return m_colour3;
	}

	public ColourRecord Colour4()
	{
		return m_colour4;
	}

	public float Opacity1()
	{
		return m_opacity1;
	}

	public float Opacity2()
	{
		return m_opacity2;
	}

	public float Opacity3()
	{
		return m_opacity3;
	}

	public float Opacity4()
	{
		return m_opacity4;
	}

	public override string Key()
	{
		return m_key;
	}

	public override int CompareTo(CarDecalColourRecord rhs)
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

	[SerializeField] private string m_key;
	[SerializeField] private string m_car;
	[SerializeField] private ColourRecord m_colour1;
	[SerializeField] private ColourRecord m_colour2;
	[SerializeField] private ColourRecord m_colour3;
	[SerializeField] private ColourRecord m_colour4;
	[SerializeField] private float m_opacity1;
	[SerializeField] private float m_opacity2;
	[SerializeField] private float m_opacity3;
	[SerializeField] private float m_opacity4;
	[SerializeField] private int m_cash_cost;
	[SerializeField] private int m_gold_cost;
	[SerializeField] private bool m_factory;
}
