/*
 * Serialized row for one imported race event: an id, a name, a win condition type and parameter,
 * and the reward and entry criteria as strings. RaceEventData holds the same race with the win
 * condition as a RaceEventWinCondition and the reward and criteria as objects.
 */
using System;
using UnityEngine;

[Serializable]
public class RaceEventsImportData
{
	[SerializeField]
	private GUID raceid;

	[SerializeField]
	private string racename;

	[SerializeField]
	private RaceEventWinConditionType raceeventwinconditiontype;

	[SerializeField]
	private int raceeventwinconditionparam;

	/// <summary>
	/// The reward and entry criteria are text here, not the objects RaceEventData stores.
	/// </summary>
	[SerializeField]
	private string raceeventreward;

	[SerializeField]
	private string raceevententrycriteria;

	public GUID Raceid
	{
		get
		{
			return raceid;
		}
		set
		{
			raceid = value;
		}
	}

	public string Racename
	{
		get
		{
			return racename;
		}
		set
		{
			racename = value;
		}
	}

	public RaceEventWinConditionType RACEEVENTWINCONDITIONTYPE
	{
		get
		{
			return raceeventwinconditiontype;
		}
		set
		{
			raceeventwinconditiontype = value;
		}
	}

	public int Raceeventwinconditionparam
	{
		get
		{
			return raceeventwinconditionparam;
		}
		set
		{
			raceeventwinconditionparam = value;
		}
	}

	public string Raceeventreward
	{
		get
		{
			return raceeventreward;
		}
		set
		{
			raceeventreward = value;
		}
	}

	public string Raceevententrycriteria
	{
		get
		{
			return raceevententrycriteria;
		}
		set
		{
			raceevententrycriteria = value;
		}
	}
}
