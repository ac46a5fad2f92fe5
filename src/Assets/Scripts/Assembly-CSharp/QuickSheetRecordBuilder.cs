/*
 * Turns a sequence of source rows into records: enumerating it wraps the stored source enumerator
 * so that each row passes through the subclass's Create. Every enumerator it hands out shares that
 * one source enumerator, so the records can be walked only once unless the source is reset.
 */
using System.Collections;
using System.Collections.Generic;

public abstract class QuickSheetRecordBuilder<Record, DataSource> : IEnumerable<Record>, IEnumerable where Record : QuickSheetRecord<Record>
{
	private IEnumerator<DataSource> m_data_enumerator;

	public QuickSheetRecordBuilder(IEnumerator<DataSource> data_enumerator)
	{
		m_data_enumerator = data_enumerator;
	}

	public IEnumerator<Record> GetEnumerator()
	{
		return new QuickSheetRecordBuilderEnumerator<Record, DataSource>(m_data_enumerator, this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return new QuickSheetRecordBuilderEnumerator<Record, DataSource>(m_data_enumerator, this);
	}

	public abstract Record Create(DataSource data);
}
