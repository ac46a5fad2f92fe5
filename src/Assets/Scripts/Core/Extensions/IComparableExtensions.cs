using System;


public static class IComparableExtensions
{
  /// <summary>
  /// Returns the clamped value, comparable to Math.Clamp.
  /// </summary>
  /// <param name="val">The value to be clamped.</param>
  /// <param name="min">The minimum value that val can be.</param>
  /// <param name="max">The maximum value that val can be.</param>
  /// <returns>The clamped value.</returns>
  public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
  {
    if (val.CompareTo(min) < 0)
    {
      return min;
    }

    if (val.CompareTo(max) > 0)
    {
      return max;
    }

    return val;
  }
}
