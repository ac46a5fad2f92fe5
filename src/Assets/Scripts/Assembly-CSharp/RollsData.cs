/*
 * Serialized row giving one float value for each reward kind, namely car, augment, resource, cash,
 * gold and XP, for a numbered roll.
 */
using System;
using UnityEngine;

[Serializable]
public class RollsData
{
	[SerializeField]
	private int roll;

	/// <summary>
	/// The six floats are independent; nothing here makes them add up to a total or keeps them
	/// non-negative.
	/// </summary>
	[SerializeField]
	private float car;

	[SerializeField]
	private float augment;

	[SerializeField]
	private float resource;

	[SerializeField]
	private float cash;

	[SerializeField]
	private float gold;

	[SerializeField]
	private float xp;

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

	public float Car
	{
		get
		{
			return car;
		}
		set
		{
			car = value;
		}
	}

	public float Augment
	{
		get
		{
			return augment;
		}
		set
		{
			augment = value;
		}
	}

	public float Resource
	{
		get
		{
			return resource;
		}
		set
		{
			resource = value;
		}
	}

	public float Cash
	{
		get
		{
			return cash;
		}
		set
		{
			cash = value;
		}
	}

	public float Gold
	{
		get
		{
			return gold;
		}
		set
		{
			gold = value;
		}
	}

	public float XP
	{
		get
		{
			return xp;
		}
		set
		{
			xp = value;
		}
	}
}
