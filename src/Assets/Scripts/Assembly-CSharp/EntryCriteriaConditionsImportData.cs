/*
 * Serialized row of imported entry criteria condition data: a criterion name, a condition type and
 * one field for each kind of requirement. It mirrors EntryCriteriaCondition, except that the car
 * model is text and the six component upgrade stages are separate integers instead of an array.
 * Every field is private and exposed through a get/set property that does no checking. Nothing in
 * this class turns a row into an EntryCriteriaCondition.
 */
using System;
using UnityEngine;

[Serializable]
public class EntryCriteriaConditionsImportData
{
	[SerializeField]
	private string entrycriterianame;

	[SerializeField]
	private EntryCriteriaConditionType entrycriteriaconditiontype;

	[SerializeField]
	private Manufacturer manufacturer;

	[SerializeField]
	private int tier;

	/// <summary>
	/// Fuel, model and drive types are strings here, as they are in EntryCriteriaCondition, whose
	/// IsValid and Check never accept those types.
	/// </summary>
	[SerializeField]
	private string fueltype;

	/// <summary>
	/// The car model is held as text here, whereas EntryCriteriaCondition identifies the car by a
	/// GUID.
	/// </summary>
	[SerializeField]
	private string carmodel;

	[SerializeField]
	private int starrating;

	[SerializeField]
	private string modeltype;

	[SerializeField]
	private string drivetype;

	[SerializeField]
	private int upgradestageglobal;

	/// <summary>
	/// The six stage fields from here down match indexes 0 to 5 of
	/// EntryCriteriaCondition.m_upgradeStageComponent in the order its switch uses: intake,
	/// exhaust, engine, boost, gearbox, tyres.
	/// </summary>
	[SerializeField]
	private int upgradestageintake;

	[SerializeField]
	private int upgradestageexhaust;

	[SerializeField]
	private int upgradestageengine;

	[SerializeField]
	private int upgradestageboost;

	[SerializeField]
	private int upgradestagegearbox;

	[SerializeField]
	private int upgradestagetyres;

	public string Entrycriterianame
	{
		get
		{
			return entrycriterianame;
		}
		set
		{
			entrycriterianame = value;
		}
	}

	public EntryCriteriaConditionType ENTRYCRITERIACONDITIONTYPE
	{
		get
		{
			return entrycriteriaconditiontype;
		}
		set
		{
			entrycriteriaconditiontype = value;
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

	public int Tier
	{
		get
		{
			return tier;
		}
		set
		{
			tier = value;
		}
	}

	public string Fueltype
	{
		get
		{
			return fueltype;
		}
		set
		{
			fueltype = value;
		}
	}

	public string Carmodel
	{
		get
		{
			return carmodel;
		}
		set
		{
			carmodel = value;
		}
	}

	public int Starrating
	{
		get
		{
			return starrating;
		}
		set
		{
			starrating = value;
		}
	}

	public string Modeltype
	{
		get
		{
			return modeltype;
		}
		set
		{
			modeltype = value;
		}
	}

	public string Drivetype
	{
		get
		{
			return drivetype;
		}
		set
		{
			drivetype = value;
		}
	}

	public int Upgradestageglobal
	{
		get
		{
			return upgradestageglobal;
		}
		set
		{
			upgradestageglobal = value;
		}
	}

	public int Upgradestageintake
	{
		get
		{
			return upgradestageintake;
		}
		set
		{
			upgradestageintake = value;
		}
	}

	public int Upgradestageexhaust
	{
		get
		{
			return upgradestageexhaust;
		}
		set
		{
			upgradestageexhaust = value;
		}
	}

	public int Upgradestageengine
	{
		get
		{
			return upgradestageengine;
		}
		set
		{
			upgradestageengine = value;
		}
	}

	public int Upgradestageboost
	{
		get
		{
			return upgradestageboost;
		}
		set
		{
			upgradestageboost = value;
		}
	}

	public int Upgradestagegearbox
	{
		get
		{
			return upgradestagegearbox;
		}
		set
		{
			upgradestagegearbox = value;
		}
	}

	public int Upgradestagetyres
	{
		get
		{
			return upgradestagetyres;
		}
		set
		{
			upgradestagetyres = value;
		}
	}
}
