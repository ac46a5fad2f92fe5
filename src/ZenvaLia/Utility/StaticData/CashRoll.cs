/*
 * ScriptableObject table of CashRollData rows. A row's Amounts and parallel Probs percentages let
 * LootCrateData.RollCash pick one amount for a Roll id. OnEnable replaces a null dataArray with an
 * empty array.
 */
using UnityEngine;
using System;

[Serializable]
public class CashRoll : ScriptableObjectBase<CashRollData>
{
	 

	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new CashRollData[0];
		}
	}
}

[Serializable]
public class CashRollData
{
	[SerializeField]
	private int roll;
	public int Roll
	{
		get
		{
			return roll;
		}

		set
		{
			roll = value;
		}
	}

	[SerializeField]
	private int[] amounts = new int[0];
	public int[] Amounts
	{
		get
		{
			return amounts;
		}

		set
		{
			amounts = value;
		}
	}

	[SerializeField]
	private float[] probs = new float[0];
	public float[] Probs
	{
		get
		{
			return probs;
		}

		set
		{
			probs = value;
		}
	}
}
