/*
 * Base for records that have a sort order and an identity based on their key. Equals(Record),
 * Equals(object) and GetHashCode all go through Key(), so two distinct instances with equal keys
 * count as equal. Ordering and the relational operators go through the subclass's CompareTo.
 * Subclasses supply CompareTo against a record and against a HeterogeneousRecordComparison;
 * SortedQuickSheetTable.FindAll uses the second.
 */
using System;

[Serializable]
public abstract class SortedQuickSheetRecord<Record> : QuickSheetRecord<Record>, IComparable<Record>, IEquatable<Record> where Record : SortedQuickSheetRecord<Record>
{
    public abstract int CompareTo(Record rhs);
    public abstract int CompareTo(HeterogeneousRecordComparison comparison);

    protected SortedQuickSheetRecord()
    {

    }

    #region Equality

    public bool Equals(Record rhs)
    {
        bool result = false;

        // Casting to object skips the overloaded == below, which itself calls Equals and would
        // otherwise recurse.
        if ((object)rhs != null)
        {
            result = (this.Key() == rhs.Key());
        }

        return (result);
    }

    public override bool Equals(System.Object rhs)
    {
        bool result = (rhs != null);
        if (result)
        {
            // The as cast yields null for an argument that is not a Record, giving false instead
            // of throwing.
            Record record = rhs as Record;
            result = ((object)record != null) && this.Equals(record);
        }
        return (result);
    }

    /// <summary>
    /// Hashing the key keeps hash codes consistent with the key-based Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return Key().GetHashCode();
    }

    #endregion

    #region Comparison

    /// <summary>
    /// In these operators lhs must be non-null or CompareTo throws, and an rhs of another type
    /// reaches CompareTo as null.
    /// </summary>
    public static bool operator >(SortedQuickSheetRecord<Record> lhs, SortedQuickSheetRecord<Record> rhs)
    {
        return (lhs.CompareTo(rhs as Record) > 0);
    }

    public static bool operator <(SortedQuickSheetRecord<Record> lhs, SortedQuickSheetRecord<Record> rhs)
    {
        return (lhs.CompareTo(rhs as Record) < 0);
    }

    public static bool operator >=(SortedQuickSheetRecord<Record> lhs, SortedQuickSheetRecord<Record> rhs)
    {
        return (lhs.CompareTo(rhs as Record) >= 0);
    }

    public static bool operator <=(SortedQuickSheetRecord<Record> lhs, SortedQuickSheetRecord<Record> rhs)
    {
        return (lhs.CompareTo(rhs as Record) <= 0);
    }

    #endregion

    #region Equality operators

    public static bool operator ==(SortedQuickSheetRecord<Record> lhs, SortedQuickSheetRecord<Record> rhs)
    {
        // Two nulls or the same instance are equal; a null lhs with a non-null rhs is not.
        return (ReferenceEquals(lhs, rhs) || (!ReferenceEquals(lhs, null) && lhs.Equals(rhs as Record)));
    }

    public static bool operator !=(SortedQuickSheetRecord<Record> lhs, SortedQuickSheetRecord<Record> rhs)
    {
        return (!(lhs == rhs));
    }

    #endregion
}
