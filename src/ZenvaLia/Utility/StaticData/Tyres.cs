/*
 * Describes one tyre level as a serializable row. It holds the cash to start an upgrade, a
 * delivery time, and gold prices to skip and to buy-and-upgrade. It also holds torque, PP, slot
 * count, augment categories and a manufacturer. Up to five resource entries follow, each an ID, a
 * name and an amount. Every column is a private serialized field behind a plain get/set property,
 * so Unity stores the fields while code uses the properties. No setter validates or converts its
 * value.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

[Serializable]
public class TyresData
{
	[SerializeField]
	private int level;
	public int Level
	{
		get
		{
			return level;
		}

		set
		{
			level = value;
		}
	}

	[SerializeField]
	private int startupgradecash;
	public int Startupgradecash
	{
		get
		{
			return startupgradecash;
		}

		set
		{
			startupgradecash = value;
		}
	}

	[SerializeField]
	private int deliverytime;
	public int Deliverytime
	{
		get
		{
			return deliverytime;
		}

		set
		{
			deliverytime = value;
		}
	}

	[SerializeField]
	private int skipupgradegold;
	public int Skipupgradegold
	{
		get
		{
			return skipupgradegold;
		}

		set
		{
			skipupgradegold = value;
		}
	}

	[SerializeField]
	private int buyandupgradegold;
	public int Buyandupgradegold
	{
		get
		{
			return buyandupgradegold;
		}

		set
		{
			buyandupgradegold = value;
		}
	}

	/// <summary>
	/// The only float column; the other scalar columns are ints.
	/// </summary>
	[SerializeField]
	private float torque;
	public float Torque
	{
		get
		{
			return torque;
		}

		set
		{
			torque = value;
		}
	}

	[SerializeField]
	private int pp;
	public int PP
	{
		get
		{
			return pp;
		}

		set
		{
			pp = value;
		}
	}

	[SerializeField]
	private int slots;
	public int Slots
	{
		get
		{
			return slots;
		}

		set
		{
			slots = value;
		}
	}

	/// <summary>
	/// An int array, unlike the float percentage arrays in the roll rows. A new row starts with an
	/// empty array rather than null.
	/// </summary>
	[SerializeField]
	private int[] augmentcategories = new int[0];
	public int[] Augmentcategories
	{
		get
		{
			return augmentcategories;
		}

		set
		{
			augmentcategories = value;
		}
	}

	/// <summary>
	/// The same Manufacturer enum the roll rows use to filter car, augment and resource picks.
	/// </summary>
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
	/// Each resource slot spans three columns: a GUID, a name and an amount. The ID and name are
	/// stored separately, and nothing here keeps them consistent with each other.
	/// </summary>
	[SerializeField]
	private GUID resource1id;
	public GUID Resource1id
	{
		get
		{
			return resource1id;
		}

		set
		{
			resource1id = value;
		}
	}

	[SerializeField]
	private string resource1name;
	public string Resource1name
	{
		get
		{
			return resource1name;
		}

		set
		{
			resource1name = value;
		}
	}

	[SerializeField]
	private int resource1amount;
	public int Resource1amount
	{
		get
		{
			return resource1amount;
		}

		set
		{
			resource1amount = value;
		}
	}

	[SerializeField]
	private GUID resource2id;
	public GUID Resource2id
	{
		get
		{
			return resource2id;
		}

		set
		{
			resource2id = value;
		}
	}

	[SerializeField]
	private string resource2name;
	public string Resource2name
	{
		get
		{
			return resource2name;
		}

		set
		{
			resource2name = value;
		}
	}

	[SerializeField]
	private int resource2amount;
	public int Resource2amount
	{
		get
		{
			return resource2amount;
		}

		set
		{
			resource2amount = value;
		}
	}

	[SerializeField]
	private GUID resource3id;
	public GUID Resource3id
	{
		get
		{
			return resource3id;
		}

		set
		{
			resource3id = value;
		}
	}

	[SerializeField]
	private string resource3name;
	public string Resource3name
	{
		get
		{
			return resource3name;
		}

		set
		{
			resource3name = value;
		}
	}

	[SerializeField]
	private int resource3amount;
	public int Resource3amount
	{
		get
		{
			return resource3amount;
		}

		set
		{
			resource3amount = value;
		}
	}

	[SerializeField]
	private GUID resource4id;
	public GUID Resource4id
	{
		get
		{
			return resource4id;
		}

		set
		{
			resource4id = value;
		}
	}

	[SerializeField]
	private string resource4name;
	public string Resource4name
	{
		get
		{
			return resource4name;
		}

		set
		{
			resource4name = value;
		}
	}

	[SerializeField]
	private int resource4amount;
	public int Resource4amount
	{
		get
		{
			return resource4amount;
		}

		set
		{
			resource4amount = value;
		}
	}

	[SerializeField]
	private GUID resource5id;
	public GUID Resource5id
	{
		get
		{
			return resource5id;
		}

		set
		{
			resource5id = value;
		}
	}

	[SerializeField]
	private string resource5name;
	public string Resource5name
	{
		get
		{
			return resource5name;
		}

		set
		{
			resource5name = value;
		}
	}

	[SerializeField]
	private int resource5amount;
	public int Resource5amount
	{
		get
		{
			return resource5amount;
		}

		set
		{
			resource5amount = value;
		}
	}
}
