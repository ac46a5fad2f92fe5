using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// System.Collections.Generic.List extensions.
/// </summary>
public static class ListExtensions
{
  /// <summary>
  /// Removes the first item and returns it.
  /// </summary>
  public static T TakeFirst<T>(this List<T> list)
  {
    T first = list[0];
    list.RemoveAt(0);
    return first;
  }

  /// <summary>
  /// Inserts the item before the first.
  /// </summary>
  public static void AddFirst<T>(this List<T> list, T item)
  {
    list.Insert(0, item);
  }

  /// <summary>
  /// Returns the first item.
  /// </summary>
  public static T First<T>(this List<T> list)
  {
    return list[0];
  }

  /// <summary>
  /// Returns the last item.
  /// </summary>
  public static T Last<T>(this List<T> list)
  {
    return list[list.Count - 1];
  }

  /// <summary>
  /// Sorts the list in place by a key of each item; items with equal keys keep their order.
  /// </summary>
  public static void SortOn<T, TKey>(this List<T> list, Func<T, TKey> key)
  {
    var sorted = list.OrderBy(key).ToList();
    list.Clear();
    list.AddRange(sorted);
  }
}
