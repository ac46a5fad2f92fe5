/*
 * Turns rows of decal definitions from a Decals asset into a keyed table of DecalRecord values.
 * DecalsTable passes an enumerator over dataArray to DecalsTableRecordBuilder. Its Create copies
 * each row's key, decal and thumbnail strings into a record unchanged, with no parsing and no
 * other table involved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DecalRecord : QuickSheetRecord< DecalRecord >
{
	public DecalRecord(DecalsData data)
	{
		m_key = data.Key;
		m_decal = data.Decal;
		m_thumbnail = data.Thumbnail;
	}

	public override string Key()
	{
		return m_key;
	}

	/// <summary>
	/// Decal and thumbnail are returned as stored text; nothing here loads them.
	/// </summary>
	public string Decal()
	{
		return m_decal;
	}

	public string Thumbnail()
	{
		return m_thumbnail;
	}

	[SerializeField]
	private string m_key;

	[SerializeField]
	private string m_decal;

	[SerializeField]
	private string m_thumbnail;
}

[Serializable]
public class Decals : ScriptableObjectBase< DecalsData >
{
	/// <summary>
	/// A null dataArray becomes an empty array so that DecalsTable can enumerate it; an asset
	/// without rows gives an empty table.
	/// </summary>
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new DecalsData[0];
		}
	}
}


[Serializable]
public class DecalsData
{
	[UnityEngine.SerializeField]
	private string key;

	public string Key
	{
		get
		{
			return key;
		}
		set
		{
			this.key = value;
		}
	}
	

	[UnityEngine.SerializeField]
	private string decal;

	public string Decal
	{
		get
		{
			return decal;
		}
		set
		{
			this.decal = value;
		}
	}


	[UnityEngine.SerializeField]
	private string thumbnail;

	public string Thumbnail
	{
		get
		{
			return thumbnail;
		}
		set
		{
			this.thumbnail = value;
		}
	}
}


[Serializable]
public class DecalsTable : QuickSheetTable< DecalRecord, DecalsData >
{
	public DecalsTable(Decals decals) 
		:
		base( new DecalsTableRecordBuilder( ((IEnumerable<DecalsData>)decals.dataArray).GetEnumerator() ) )
	{
	}
}

public class DecalsTableRecordBuilder : QuickSheetRecordBuilder< DecalRecord, DecalsData >
{
	public DecalsTableRecordBuilder(
		IEnumerator< DecalsData > data_enumerator
	) : base( data_enumerator )
	{
	}

	/// <summary>
	/// Each record depends only on its own row.
	/// </summary>
	public override DecalRecord Create(DecalsData data)
	{
		return new DecalRecord( data );
	}
}
