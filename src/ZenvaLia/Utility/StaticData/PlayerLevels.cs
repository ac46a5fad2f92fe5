/*
 * ScriptableObject table of PlayerLevelsData rows, each pairing a level number with an XP value;
 * OnEnable replaces a null dataArray with an empty array.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerLevels : ScriptableObjectBase<PlayerLevelsData>
{
	 

	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new PlayerLevelsData[0];
		}
	}
}

[Serializable]
public class PlayerLevelsData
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
}
