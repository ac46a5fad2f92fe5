/*
 * Serializable table of records built from a QuickSheetRecordBuilder, with a lookup from each
 * record's Key to its list index. The constructor drains the builder, lets subclasses reorder the
 * list through Sort, and then builds the lookup. Sort must run first because the stored indexes
 * are list positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class QuickSheetTable<Record, DataSource> where Record : QuickSheetRecord<Record>
{
	[SerializeField]
	protected List<Record> m_records;

	[SerializeField]
	private StringIntDictionary m_record_lookup;

	public QuickSheetTable(QuickSheetRecordBuilder<Record, DataSource> builder)
	{
		m_records = new List<Record>();
		foreach (Record item in builder)
		{
			m_records.Add(item);
		}
		Sort();
		m_record_lookup = new StringIntDictionary();
		int num = 0;
		// num advances only when a key is added. When Add throws ArgumentException, the record is
		// logged as a duplicate and removed, and the same index is retried with the next record.
		// With keys A, B, A the lookup becomes A→0, B→1 and the third record is dropped.
		while (num < m_records.Count)
		{
			try
			{
				StringIntDictionary record_lookup = m_record_lookup;
				Record val = m_records[num];
				record_lookup.Add(val.Key(), num);
				num++;
			}
			catch (ArgumentException)
			{
				Debug.LogError("Duplicate record entry found in QuickSheetTable '{0}'".Args(m_records[num].Key()));
				m_records.RemoveAt(num);
			}
		}
	}

	protected virtual void Sort()
	{
	}

	/// <summary>
	/// Returns null for a null or empty key or for a key that is not in the lookup.
	/// </summary>
	public Record GetRecord(string key)
	{
		int value = 0;
		if (!string.IsNullOrEmpty(key) && m_record_lookup.TryGetValue(key, out value))
		{
			return m_records[value];
		}
		return null;
	}

	public List<Record> Records()
	{
		return m_records;
	}
}
