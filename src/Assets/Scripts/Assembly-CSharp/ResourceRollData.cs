/*
 * Serialized resource roll row: a roll number, a manufacturer, and four float arrays for
 * categories, types and their fallback versions, each starting empty. Every field sits behind a
 * plain get/set property.
 */
using System;
using UnityEngine;

[Serializable]
public class ResourceRollData
{
	[SerializeField]
	private int roll;

	[SerializeField]
	private Manufacturer manufacturer;

	[SerializeField]
	private float[] categories = new float[0];

	[SerializeField]
	private float[] types = new float[0];

	/// <summary>
	/// The fallback arrays are independent of the main ones; nothing here ties their lengths or
	/// values together.
	/// </summary>
	[SerializeField]
	private float[] fallbackcategories = new float[0];

	[SerializeField]
	private float[] fallbacktypes = new float[0];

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
