/// <summary>
/// A key, or part of one, that the records of a sorted QuickSheet table compare themselves with, so that
/// the table finds all the records that match it (e.g. all the options of one car).
/// </summary>
public interface HeterogeneousRecordComparison
{
    int CompareTo(HeterogeneousRecordComparison comparison);
}
