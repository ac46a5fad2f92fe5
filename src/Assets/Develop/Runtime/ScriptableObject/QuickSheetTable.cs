/*
 * Adds sorted lookup to a QuickSheetTable: Sort orders m_records with List.Sort, which uses each
 * record's CompareTo(Record), and FindAll returns the adjacent run of records that match a
 * heterogeneous key.
 */
using System;
using System.Collections.Generic;

[Serializable]
public abstract class SortedQuickSheetTable<Record, DataSource> : QuickSheetTable<Record, DataSource> where Record : SortedQuickSheetRecord<Record>
{
    public SortedQuickSheetTable(QuickSheetRecordBuilder<Record, DataSource> builder) : base(builder)
    {

    }

    protected override void Sort()
    {
        m_records.Sort();
    }

    /// <summary>
    /// Relies on m_records already being sorted so that matches sit next to each other; for
    /// example, keys [a,b,b,c] searched for b give GetRange(1, 2), and no match returns a new empty
    /// list.
    /// </summary>
    public List<Record> FindAll(HeterogeneousRecordComparison comparison)
    {
        Predicate<Record> match = delegate (Record record)
        {
            return (record.CompareTo(comparison) == 0);
        };

        int index = m_records.FindIndex(match);

        if (index != -1)
        {
            int lastIndex = m_records.FindLastIndex(match);

            if (lastIndex != -1)
            {
                return (m_records.GetRange(index, lastIndex - index + 1));
            }
        }

        return (new List<Record>());
    }
}
