using System;
using System.Collections.Generic;

/// <summary>
/// Helpers for enum types: their values (cached per type), their count, a value by index and parsing by name.
/// </summary>
public static class EnumUtils
{
    private static class Cache<T> where T : struct
    {
        public static readonly T[] Values = (T[])Enum.GetValues(typeof(T));
    }

    public static int Count<T>() where T : struct
    {
        return Cache<T>.Values.Length;
    }

    public static T GetValue<T>(int index) where T : struct
    {
        return Cache<T>.Values[index];
    }

    public static T[] GetValues<T>() where T : struct
    {
        return (T[])Cache<T>.Values.Clone();
    }

    public static IEnumerable<Enum> GetValues(Type enumType)
    {
        foreach (Enum value in Enum.GetValues(enumType))
        {
            yield return value;
        }
    }

    public static bool TryParse<T>(string name, out T value) where T : struct
    {
        if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, false, out value) && Enum.IsDefined(typeof(T), value))
        {
            return true;
        }

        value = default(T);
        return false;
    }
}
