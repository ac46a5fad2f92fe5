/*
 * Serialized row describing one set of entry criteria in text form: an id and name, three
 * condition fields with two operator fields between them, and then the upsell details. Each field
 * is private and exposed through a get/set property without checks.
 */
using System;
using UnityEngine;

[Serializable]
public class RaceEventsEntryCriteriaImportData
{
	[SerializeField]
	private GUID id;

	[SerializeField]
	private string name;

	/// <summary>
	/// Conditions and operators are strings here, whereas RaceEventEntryCriteria holds
	/// EntryCriteriaCondition objects and EntryCriteriaOperator values.
	/// </summary>
	[SerializeField]
	private string conditiona;

	[SerializeField]
	private string operator1;

	[SerializeField]
	private string conditionb;

	[SerializeField]
	private string operator2;

	[SerializeField]
	private string conditionc;

	/// <summary>
	/// The upsell type is text here, with separate name fields for a car target and a loot crate
	/// target, while RaceEventEntryCriteria keeps one UpsellType and a single GUID.
	/// </summary>
	[SerializeField]
	private string upselltype;

	[SerializeField]
	private string upsellcarname;

	[SerializeField]
	private string upselllootcratename;

	[SerializeField]
	private string upselliapid;

	/// <summary>
	/// The gold and cash costs are plain integers with no range checks.
	/// </summary>
	[SerializeField]
	private int upsellgoldcost;

	[SerializeField]
	private int upsellcashcost;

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

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public string Conditiona
	{
		get
		{
			return conditiona;
		}
		set
		{
			conditiona = value;
		}
	}

	public string Operator1
	{
		get
		{
			return operator1;
		}
		set
		{
			operator1 = value;
		}
	}

	public string Conditionb
	{
		get
		{
			return conditionb;
		}
		set
		{
			conditionb = value;
		}
	}

	public string Operator2
	{
		get
		{
			return operator2;
		}
		set
		{
			operator2 = value;
		}
	}

	public string Conditionc
	{
		get
		{
			return conditionc;
		}
		set
		{
			conditionc = value;
		}
	}

	public string Upselltype
	{
		get
		{
			return upselltype;
		}
		set
		{
			upselltype = value;
		}
	}

	public string Upsellcarname
	{
		get
		{
			return upsellcarname;
		}
		set
		{
			upsellcarname = value;
		}
	}

	public string Upselllootcratename
	{
		get
		{
			return upselllootcratename;
		}
		set
		{
			upselllootcratename = value;
		}
	}

	public string Upselliapid
	{
		get
		{
			return upselliapid;
		}
		set
		{
			upselliapid = value;
		}
	}

	public int Upsellgoldcost
	{
		get
		{
			return upsellgoldcost;
		}
		set
		{
			upsellgoldcost = value;
		}
	}

	public int Upsellcashcost
	{
		get
		{
			return upsellcashcost;
		}
		set
		{
			upsellcashcost = value;
		}
	}
}
