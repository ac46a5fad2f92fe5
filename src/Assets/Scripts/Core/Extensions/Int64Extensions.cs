using System;


/// <summary>
/// System.Int64/long extensions.
/// </summary>
public static class Int64Extensions
{
  /// <summary>
  /// Prints out a number of items, where plural is derived from singular by adding an 's'.
  /// </summary>
  public static string Item(this long number, string singular)
  {
    return number.Item(singular, null);
  }

  /// <summary>
  /// Prints out a number of items.
  /// </summary>
  public static string Item(this long number, string singular, string plural)
  {
    if (number == 1L)
      return "1 {0}".Args(singular);
    else
      return "{0:N0} {1}".Args(number, plural ?? singular.Pluralise());
  }

  /// <summary>
  /// Prints out a number of items, where plural is derived from singular by adding an 's'.
  /// </summary>
  public static string Item(this long number, string singularPrefix, string pluralPrefix, string singularSuffix)
  {
    return number.Item(singularPrefix, pluralPrefix, singularSuffix, null);
  }

  /// <summary>
  /// Prints out a number of items.
  /// </summary>
  public static string Item(this long number, string singularPrefix, string pluralPrefix, string singularSuffix, string pluralSuffix)
  {
    if (number == 1)
      return "{0} 1 {1}".Args(singularPrefix, singularSuffix);
    else
      return "{0} {1:N0} {2}".Args(pluralPrefix, number, pluralSuffix ?? singularSuffix.Pluralise());
  }

  /// <summary>
  /// Returns the word form for the number but assumes the plural is the singular with 's' added.
  /// </summary>
  public static string Plural(this long number, string singular)
  {
    return number.Plural(singular, null);
  }

  /// <summary>
  /// Returns the word form for the number.
  /// </summary>
  public static string Plural(this long number, string singular, string plural)
  {
    if (number == 1L)
      return singular;
    else
      return plural ?? singular.Pluralise();
  }
}
