using System;
using UnityEngine;


[Serializable]
public class CarDecalRecord : SortedQuickSheetRecord< CarDecalRecord >
{
	public CarDecalRecord(CarDecalsData data, DecalsTable decals)
	{
		m_key = data.Key;
		m_car = data.Car;
		m_decal = decals.GetRecord( data.Decal );
		m_cash_cost = data.Cashcost;
		m_gold_cost = data.Goldcost;
		m_factory = data.Factory;
	}

	public DecalRecord Decal()
	{
		return m_decal;
	}

	public override string Key()
	{
		return m_key;
	}

	public override int CompareTo(CarDecalRecord rhs)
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
	private DecalRecord m_decal;

	[SerializeField]
	private int m_cash_cost;

	[SerializeField]
	private int m_gold_cost;

	[SerializeField]
	private bool m_factory;
}
