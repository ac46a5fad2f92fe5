/*
 * ScriptableObject table of LevelsImportData rows holding level rewards in flat columns: XP, cash,
 * gold, four key counts, event currency, a loot crate, up to five cars and augments, and up to
 * five resources, each paired with an amount. Cars, augments, resources and the crate are stored
 * as strings, whereas LevelData holds GUIDs and arrays for the same kinds of reward. OnEnable
 * replaces a null dataArray with an empty array.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelsImport : ScriptableObjectBase<LevelsImportData>
{
	 

	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new LevelsImportData[0];
		}
	}
}

[Serializable]
public class LevelsImportData
{
	/// <summary>
	/// Like every column in this row type, a plain serialized field with a get/set property;
	/// nothing checks ranges, duplicates or ordering of levels.
	/// </summary>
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
	private int xp;
	public int XP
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

	[SerializeField]
	private int cash;
	public int Cash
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

	[SerializeField]
	private int gold;
	public int Gold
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

	/// <summary>
	/// The four key counts are separate int columns here, while LevelData keeps keys as a single
	/// int array.
	/// </summary>
	[SerializeField]
	private int bronzekeys;
	public int Bronzekeys
	{
		get
		{
			return bronzekeys;
		}

		set
		{
			bronzekeys = value;
		}
	}

	[SerializeField]
	private int silverkeys;
	public int Silverkeys
	{
		get
		{
			return silverkeys;
		}

		set
		{
			silverkeys = value;
		}
	}

	[SerializeField]
	private int goldkeys;
	public int Goldkeys
	{
		get
		{
			return goldkeys;
		}

		set
		{
			goldkeys = value;
		}
	}

	[SerializeField]
	private int platinumkeys;
	public int Platinumkeys
	{
		get
		{
			return platinumkeys;
		}

		set
		{
			platinumkeys = value;
		}
	}

	[SerializeField]
	private int eventcurrency;
	public int Eventcurrency
	{
		get
		{
			return eventcurrency;
		}

		set
		{
			eventcurrency = value;
		}
	}

	/// <summary>
	/// A crate reference kept as text. LootCratesDatabase offers lookup by display name as well as
	/// by GUID.
	/// </summary>
	[SerializeField]
	private string lootcrate;
	public string Lootcrate
	{
		get
		{
			return lootcrate;
		}

		set
		{
			lootcrate = value;
		}
	}

	/// <summary>
	/// Five fixed car slots. This class gives no special meaning to an empty or null slot.
	/// </summary>
	[SerializeField]
	private string car1;
	public string Car1
	{
		get
		{
			return car1;
		}

		set
		{
			car1 = value;
		}
	}

	[SerializeField]
	private string car2;
	public string Car2
	{
		get
		{
			return car2;
		}

		set
		{
			car2 = value;
		}
	}

	[SerializeField]
	private string car3;
	public string Car3
	{
		get
		{
			return car3;
		}

		set
		{
			car3 = value;
		}
	}

	[SerializeField]
	private string car4;
	public string Car4
	{
		get
		{
			return car4;
		}

		set
		{
			car4 = value;
		}
	}

	[SerializeField]
	private string car5;
	public string Car5
	{
		get
		{
			return car5;
		}

		set
		{
			car5 = value;
		}
	}

	/// <summary>
	/// Five fixed augment slots, stored as text in the same way as the car slots.
	/// </summary>
	[SerializeField]
	private string augment1;
	public string Augment1
	{
		get
		{
			return augment1;
		}

		set
		{
			augment1 = value;
		}
	}

	[SerializeField]
	private string augment2;
	public string Augment2
	{
		get
		{
			return augment2;
		}

		set
		{
			augment2 = value;
		}
	}

	[SerializeField]
	private string augment3;
	public string Augment3
	{
		get
		{
			return augment3;
		}

		set
		{
			augment3 = value;
		}
	}

	[SerializeField]
	private string augment4;
	public string Augment4
	{
		get
		{
			return augment4;
		}

		set
		{
			augment4 = value;
		}
	}

	[SerializeField]
	private string augment5;
	public string Augment5
	{
		get
		{
			return augment5;
		}

		set
		{
			augment5 = value;
		}
	}

	/// <summary>
	/// Each resource name pairs with the ResourceNamount column after it. LevelData.ResourceReward
	/// holds the same pair as a GUID and an int.
	/// </summary>
	[SerializeField]
	private string resource1;
	public string Resource1
	{
		get
		{
			return resource1;
		}

		set
		{
			resource1 = value;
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
	private string resource2;
	public string Resource2
	{
		get
		{
			return resource2;
		}

		set
		{
			resource2 = value;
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
	private string resource3;
	public string Resource3
	{
		get
		{
			return resource3;
		}

		set
		{
			resource3 = value;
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
	private string resource4;
	public string Resource4
	{
		get
		{
			return resource4;
		}

		set
		{
			resource4 = value;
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
	private string resource5;
	public string Resource5
	{
		get
		{
			return resource5;
		}

		set
		{
			resource5 = value;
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
