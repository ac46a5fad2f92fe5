/*
 * Serialized record for a crate: an identifier, a display name, a crate type and three separate
 * integer prices. Each value sits in a private serialized field behind a plain get/set property
 * that does no checking.
 */
using System;
using UnityEngine;

[Serializable]
public class CrateInfoData
{
	[SerializeField]
	private GUID id;

	[SerializeField]
	private string displayname;

	[SerializeField]
	private LootCrateType lootcratetype;

	/// <summary>
	/// The key, cash and gold prices are independent; nothing here relates them or rejects negative
	/// values.
	/// </summary>
	[SerializeField]
	private int keyprice;

	[SerializeField]
	private int cashprice;

	[SerializeField]
	private int goldprice;

	public GUID ID
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public string Displayname
	{
		get
		{
			return displayname;
		}
		set
		{
			displayname = value;
		}
	}

	public LootCrateType LOOTCRATETYPE
	{
		get
		{
			return lootcratetype;
		}
		set
		{
			lootcratetype = value;
		}
	}

	public int Keyprice
	{
		get
		{
			return keyprice;
		}
		set
		{
			keyprice = value;
		}
	}

	public int Cashprice
	{
		get
		{
			return cashprice;
		}
		set
		{
			cashprice = value;
		}
	}

	public int Goldprice
	{
		get
		{
			return goldprice;
		}
		set
		{
			goldprice = value;
		}
	}
}
