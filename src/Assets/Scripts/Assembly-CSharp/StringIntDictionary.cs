using System;

/// <summary>
/// A serializable dictionary from strings to ints, e.g. from a record's key to its index.
/// </summary>
[Serializable]
public class StringIntDictionary : SerializableDictionary<string, int>
{
}
