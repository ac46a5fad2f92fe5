using System.Collections.Generic;

/// <summary>
/// System.Collections.Generic.HashSet extensions.
/// </summary>
public static class HashSetExtensions
{
  /// <summary>
  /// Returns the items in a new list.
  /// </summary>
  public static List<T> ToList<T>(this HashSet<T> set)
  {
    return new List<T>(set);
  }
}
