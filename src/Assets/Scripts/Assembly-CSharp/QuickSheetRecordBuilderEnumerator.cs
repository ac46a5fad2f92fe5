/*
 * Lazy enumerator that builds each record on demand. MoveNext advances the source and, when a row
 * is there, passes it to the builder's Create and keeps the result as Current. Reset resets the
 * source and clears Current. Dispose does nothing, so the source enumerator is not disposed here.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class QuickSheetRecordBuilderEnumerator<Record, DataSource> : IEnumerator<Record>, IEnumerator, IDisposable where Record : QuickSheetRecord<Record>
{
	private IEnumerator<DataSource> m_data_enumerator;

	private QuickSheetRecordBuilder<Record, DataSource> m_builder;

	private Record m_current;

	public Record Current => m_current;

	object IEnumerator.Current => m_current;

	public QuickSheetRecordBuilderEnumerator(IEnumerator<DataSource> data_enumerator, QuickSheetRecordBuilder<Record, DataSource> builder)
	{
		m_data_enumerator = data_enumerator;
		m_builder = builder;
		m_current = null;
	}

	public bool MoveNext()
	{
		if (m_data_enumerator.MoveNext())
		{
			m_current = m_builder.Create(m_data_enumerator.Current);
			return true;
		}
		// At the end of the source, Current is left holding the last record built.
		return false;
	}

	public void Reset()
	{
		m_data_enumerator.Reset();
		m_current = null;
	}

	public void Dispose()
	{
	}
}
