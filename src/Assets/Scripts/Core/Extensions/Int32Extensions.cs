using System;
using System.Runtime.CompilerServices;


/// <summary>
/// System.Int32 extensions.
/// </summary>
public static class Int32Extensions
{
  /// <summary>
  /// Determines if a number is a power of two.
  /// </summary>
  public static bool IsPowerOfTwo(this int number)
  {
    return (number & (number - 1)) == 0;
  }

  /// <summary>
  /// Prints out a number of items, where plural is derived from singular by adding an 's'.
  /// </summary>
  public static string Item(this int number, string singular)
  {
    return number.Item(singular, null);
  }
  
  /// <summary>
  /// Prints out a number of items.
  /// </summary>
  public static string Item(this int number, string singular, string plural)
  {
    if (number == 1)
      return $"1 {singular}";
    else
      return "{0:N0} {1}".Args(number, plural ?? singular.Pluralise());
  }
  
  /// <summary>
  /// Prints out a number of items, where plural is derived from singular by adding an 's'.
  /// </summary>
  public static string Item(this int number, string singularPrefix, string pluralPrefix, string singularSuffix)
  {
    return number.Item(singularPrefix, pluralPrefix, singularSuffix, null);
  }
  
  /// <summary>
  /// Prints out a number of items.
  /// </summary>
  public static string Item(this int number, string singularPrefix, string pluralPrefix, string singularSuffix, string pluralSuffix)
  {
    if (number == 1)
      return "{0} 1 {1}".Args(singularPrefix, singularSuffix);
    else
      return "{0} {1:N0} {2}".Args(pluralPrefix, number, pluralSuffix ?? singularSuffix.Pluralise());
  }
 
  /// <summary>
  /// Gets the smallest power of two greater than or equal to number.
  /// </summary>
  public static int NextPowerOfTwo(this int number)
  {
    var v = number - 1;

    v |= v >> 1;
    v |= v >> 2;
    v |= v >> 4;
    v |= v >> 8;
    v |= v >> 16;

    v++;

    return v;
  }
  
  /// <summary>
  /// Returns the word form for the number, where plural is derived from singular.
  /// </summary>
  public static string Plural(this int number, string singular)
  {
    return number.Plural(singular, null, null);
  }

  /// <summary>
  /// Returns the word form for the number, using the plural form for 2 as well.
  /// </summary>
  public static string Plural(this int number, string singular, string plural)
  {
    return number.Plural(singular, null, plural);
  }

  /// <summary>
  /// Returns the singular form for 1, the dual form for 2 and the plural form otherwise.
  /// </summary>
  public static string Plural(this int number, string singular, string dual, string plural)
  {
    if (number == 1)
      return singular;
    else if (number == 2)
      return dual ?? plural ?? singular.Pluralise();
    else
      return plural ?? singular.Pluralise();
  }
}
