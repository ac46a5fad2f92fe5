/// <summary>
/// Carries a string key for lookups: against another StringRecordComparison it uses
/// string.CompareTo, which is culture-sensitive, and against any other kind it returns -1.
/// </summary>
public class StringRecordComparison : HeterogeneousRecordComparison
{
    public string m_string;

    public StringRecordComparison(string str)
    {
        m_string = str;
    }

    public int CompareTo(HeterogeneousRecordComparison comparison)
    {
        if (comparison is StringRecordComparison)
        {
            return this.m_string.CompareTo((comparison as StringRecordComparison).m_string);
        }

        return -1;
    }
}
