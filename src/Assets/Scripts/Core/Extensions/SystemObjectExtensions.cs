/*
 * Compares objects by value: nulls first, then IComparable, then value-type Equals decide; failing
 * those, the typed overload tries the type's == or != operator, and both overloads end by
 * comparing hash codes.
 */
using System;
using System.Reflection;


public static class SystemObjectExtensions
{
  public static bool EqualValue(this object lhs, object rhs)
  {
    var equal = lhs.TypelessEqual(rhs);

    if (equal != null)
    {
      return equal.Value;
    }

    Debug.LogWarning($"Trying to compare two objects which aren't values or implement System.IComparable");
    // Equal hash codes do not prove equality, so this fallback can report different objects as
    // equal.
    return lhs.GetHashCode() == rhs.GetHashCode();
  }

  public static bool EqualValue(this object lhs, Type type, object rhs)
  {
    var equal = lhs.TypelessEqual(rhs);

    if (equal != null)
    {
      return equal.Value;
    }

    // Try via an equality operator.

    var method = type.GetMethod("op_Equality", BindingFlags.Public | BindingFlags.Static);

    if (method != null)
    {
      // The operator receives lhs and rhs in that order, and its boxed bool result is the answer.
      return (bool)method.Invoke(null, new[] { lhs, rhs });
    }

    // Try via an inequality operator.

    method = type.GetMethod("op_Inequality", BindingFlags.Public | BindingFlags.Static);

    if (method != null)
    {
      return !(bool)method.Invoke(null, new[] { lhs, rhs });
    }

    Debug.LogWarning("Trying to compare two objects of type {0}, which aren't values or implement System.IComparable, operator== or operator!=", type);
    return lhs.GetHashCode() == rhs.GetHashCode();
  }

  private static bool? TypelessEqual(this object lhs, object rhs)
  {
    if (lhs == null)
    {
      // Two nulls are equal; one null never equals a non-null.
      return (rhs == null);
    }

    if (rhs == null)
    {
      return false;
    }

    var c = lhs as IComparable;

    if (c != null)
    {
      return c.CompareTo(rhs) == 0;
    }

    var v = lhs as ValueType;

    if (v != null)
    {
      return v.Equals(rhs);
    }

    return null;
  }
}
