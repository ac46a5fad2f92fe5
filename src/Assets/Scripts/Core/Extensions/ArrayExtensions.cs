using System.Collections.Generic;


/// <summary>
/// Extensions of arrays and other sequences.
/// </summary>
public static class ArrayExtensions
{
  /// <summary>
  /// Joins the items' strings, with the separator between each two.
  /// </summary>
  public static string Join<T>(this IEnumerable<T> values, string separator = "")
  {
    return string.Join(separator, values);
  }

  /// <summary>
  /// Joins the items' strings, with the separator between each two.
  /// </summary>
  public static string Join<T>(this IEnumerable<T> values, char separator)
  {
    return string.Join(separator, values);
  }
}
