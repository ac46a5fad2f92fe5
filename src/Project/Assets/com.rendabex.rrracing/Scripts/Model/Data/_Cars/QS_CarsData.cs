/*
 * Holds one car row as serialized fields with read-write properties. Beyond its own values, it
 * refers to a start data row and a boost settings row by GUID instead of embedding them. No
 * validation or lookup happens in this class, so every value is stored exactly as set.
 */
using System;
using UnityEngine;

///#Class=Cars

[System.Serializable]
public class CarsData
{
	[SerializeField] private GUID guid;
	public GUID GUID { get { return guid; } set { guid = value; } }

	[SerializeField] private string displayname;
	public string Displayname { get { return displayname; } set { displayname = value; } }

	[SerializeField] private string modelname;
	public string Modelname { get { return modelname; } set { modelname = value; } }

	[SerializeField] private Manufacturer manufacturer;
	public Manufacturer MANUFACTURER { get { return manufacturer; } set { manufacturer = value; } }

	/// <summary>
	/// This is a plain serializable class, not a Unity component, so this flag is only data and
	/// drives no lifecycle behaviour here.
	/// </summary>
	[SerializeField] private bool enabled;
	public bool Enabled { get { return enabled; } set { enabled = value; } }

	/// <summary>
	/// Sortingorder is a plain int; nothing in this class orders rows by it or checks it for
	/// duplicates.
	/// </summary>
	[SerializeField] private int sortingorder;
	public int Sortingorder { get { return sortingorder; } set { sortingorder = value; } }

	[SerializeField] private int basepp;
	public int Basepp { get { return basepp; } set { basepp = value; } }

	[SerializeField] private int stars;
	public int Stars { get { return stars; } set { stars = value; } }

	[SerializeField] private int tier;
	public int Tier { get { return tier; } set { tier = value; } }

	/// <summary>
	/// The cost, gold cost and sale cost are separate ints with no checks tying them together or
	/// bounding them, so zero or negative values are stored as given.
	/// </summary>
	[SerializeField] private int cost;
	public int Cost { get { return cost; } set { cost = value; } }

	[SerializeField] private int goldcost;
	public int Goldcost { get { return goldcost; } set { goldcost = value; } }

	[SerializeField] private int salecost;
	public int Salecost { get { return salecost; } set { salecost = value; } }

	[SerializeField] private bool availableinstore;
	public bool Availableinstore { get { return availableinstore; } set { availableinstore = value; } }

	/// <summary>
	/// The handling values are floats with no range or unit stated here; whatever the data holds is
	/// kept unchanged.
	/// </summary>
	[SerializeField] private float grippyness;
	public float Grippyness { get { return grippyness; } set { grippyness = value; } }

	[SerializeField] private float acceleration;
	public float Acceleration { get { return acceleration; } set { acceleration = value; } }

	[SerializeField] private float topspeed;
	public float Topspeed { get { return topspeed; } set { topspeed = value; } }

	[SerializeField] private float grip;
	public float Grip { get { return grip; } set { grip = value; } }

	[SerializeField] private float weight;
	public float Weight { get { return weight; } set { weight = value; } }

	[SerializeField] private float boost;
	public float Boost { get { return boost; } set { boost = value; } }

	/// <summary>
	/// Usetiertorque is only stored here; whatever it switches is decided wherever it is read.
	/// </summary>
	[SerializeField] private bool usetiertorque;
	public bool Usetiertorque { get { return usetiertorque; } set { usetiertorque = value; } }

	/// <summary>
	/// Startdata and Boostsetting use the same GUID type as the keys of StartDataData and
	/// BoostSettingsData rows, but this class never resolves them, so a GUID with no matching row
	/// is not caught here.
	/// </summary>
	[SerializeField] private GUID startdata;
	public GUID Startdata { get { return startdata; } set { startdata = value; } }

	[SerializeField] private GUID boostsetting;
	public GUID Boostsetting { get { return boostsetting; } set { boostsetting = value; } }
}
