/*
 * ScriptableObject table of AugmentRollData rows, the type LootCrateData.RollAugment searches by
 * Roll. Each row gives a manufacturer filter and percentage bands for augment categories and
 * upgrade types. A second pair of bands applies when the filtered pick fails. OnEnable replaces a
 * null dataArray with an empty array.
 */
using UnityEngine;
using System;

[Serializable]
public class AugmentRoll : ScriptableObjectBase<AugmentRollData>
{
	 

	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new AugmentRollData[0];
		}
	}
}

[Serializable]
public class AugmentRollData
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
	private Manufacturer manufacturer;
	public Manufacturer MANUFACTURER
	{
		get
		{
			return manufacturer;
		}

		set
		{
			manufacturer = value;
		}
	}

	[SerializeField]
	private float[] categories = new float[0];
	public float[] Categories
	{
		get
		{
			return categories;
		}

		set
		{
			categories = value;
		}
	}

	[SerializeField]
	private float[] types = new float[0];
	public float[] Types
	{
		get
		{
			return types;
		}

		set
		{
			types = value;
		}
	}

	[SerializeField]
	private float[] fallbackcategories = new float[0];
	public float[] Fallbackcategories
	{
		get
		{
			return fallbackcategories;
		}

		set
		{
			fallbackcategories = value;
		}
	}

	[SerializeField]
	private float[] fallbacktypes = new float[0];
	public float[] Fallbacktypes
	{
		get
		{
			return fallbacktypes;
		}

		set
		{
			fallbacktypes = value;
		}
	}
}
