/*
 * ScriptableObject table of CarRollFallbackData rows, searched by Roll in
 * LootCrateData.RollCarFallback when the manufacturer-specific car roll fails. Tiers gives
 * percentage bands with index 0 as tier 1, and this pick ignores manufacturer. OnEnable gives a
 * null dataArray an empty array.
 */
using UnityEngine;
using System;

[Serializable]
public class CarRollFallback : ScriptableObjectBase<CarRollFallbackData>
{
	 

	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new CarRollFallbackData[0];
		}
	}
}

[Serializable]
public class CarRollFallbackData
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
	/// Draws past the sum of these bands make RollCarFallback return null.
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
