/*
 * ScriptableObject table of CarRollData rows, the type LootCrateData.RollCar searches by Roll. A
 * row either names an override car model or gives Tiers percentages (index 0 is tier 1), which are
 * used with its manufacturer to choose a tier. OnEnable turns a null dataArray into an empty
 * array.
 */
using UnityEngine;
using System;

[Serializable]
public class CarRoll : ScriptableObjectBase<CarRollData>
{
	 

	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new CarRollData[0];
		}
	}
}

[Serializable]
public class CarRollData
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

	/// <summary>
	/// An empty string or "None" disables the override in RollCar; any other value is passed to
	/// CarDatabase.GetByModel.
	/// </summary>
	[SerializeField]
	private string overridecar;
	public string Overridecar
	{
		get
		{
			return overridecar;
		}

		set
		{
			overridecar = value;
		}
	}

	[SerializeField]
	private float[] overridestars = new float[0];
	public float[] Overridestars
	{
		get
		{
			return overridestars;
		}

		set
		{
			overridestars = value;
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

	/// <summary>
	/// If these bands add up to less than 100, draws above their sum find no tier, and RollCar
	/// moves on to the fallback table.
	/// </summary>
	[SerializeField]
	private float[] tiers = new float[0];
	public float[] Tiers
	{
		get
		{
			return tiers;
		}

		set
		{
			tiers = value;
		}
	}

	[SerializeField]
	private float[] tier1stars = new float[0];
	public float[] Tier1stars
	{
		get
		{
			return tier1stars;
		}

		set
		{
			tier1stars = value;
		}
	}

	[SerializeField]
	private float[] tier2stars = new float[0];
	public float[] Tier2stars
	{
		get
		{
			return tier2stars;
		}

		set
		{
			tier2stars = value;
		}
	}

	[SerializeField]
	private float[] tier3stars = new float[0];
	public float[] Tier3stars
	{
		get
		{
			return tier3stars;
		}

		set
		{
			tier3stars = value;
		}
	}

	[SerializeField]
	private float[] tier4stars = new float[0];
	public float[] Tier4stars
	{
		get
		{
			return tier4stars;
		}

		set
		{
			tier4stars = value;
		}
	}

	[SerializeField]
	private float[] tier5stars = new float[0];
	public float[] Tier5stars
	{
		get
		{
			return tier5stars;
		}

		set
		{
			tier5stars = value;
		}
	}
}
