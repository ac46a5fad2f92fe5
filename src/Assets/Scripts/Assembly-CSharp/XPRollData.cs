/*
 * Serialized XP roll row: a roll number plus an array of integer amounts and an array of float
 * probabilities, both starting empty.
 */
using System;
using UnityEngine;

[Serializable]
public class XPRollData
{
	[SerializeField]
	private int roll;

	/// <summary>
	/// Amounts and probs are separate arrays, and nothing here keeps their lengths equal.
	/// </summary>
	[SerializeField]
	private int[] amounts = new int[0];

	[SerializeField]
	private float[] probs = new float[0];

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
