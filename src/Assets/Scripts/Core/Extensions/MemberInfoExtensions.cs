/*
 * Reflection helpers that read a member's attributes and read or write fields, properties and
 * methods through one call each, throwing on any other kind of member.
 */
using System;
using System.Reflection;


public static class MemberInfoExtensions
{
  public static T GetAttribute<T>(this MemberInfo member, bool inherit = true) where T : Attribute
  {
    var attributes = member.GetAttributes<T>(inherit);
    // Returns null when the attribute is absent; with several, the first one GetCustomAttributes
    // returns.
    return attributes.Length > 0 ? attributes[0] : (T)null;
  }

  public static T[] GetAttributes<T>(this MemberInfo member, bool inherit = true) where T : Attribute
  {
    return (T[])member.GetCustomAttributes(typeof(T), inherit);
  }

  public static object GetValue(this MemberInfo info, object instance, params object[] parameters)
  {
    if (info is FieldInfo)
    {
      return (info as FieldInfo).GetValue(instance);
    }
    else if (info is PropertyInfo)
    {
      return (info as PropertyInfo).GetValue(instance, null);
    }
    else if (info is MethodInfo)
    {
      // A method is called with the extra parameters and its return value is the result;
      // properties are read with no index.
      return (info as MethodInfo).Invoke(instance, parameters);
    }

    throw new Exception("Unsupported member info type {0}".Args(info.GetType()));
  }

  /// <summary>
  /// Setting through a method calls it with value as its single argument.
  /// </summary>
  public static void SetValue(this MemberInfo info, object instance, object value)
  {
    if (info is FieldInfo)
    {
      (info as FieldInfo).SetValue(instance, value);
    }
    else if (info is PropertyInfo)
    {
      (info as PropertyInfo).SetValue(instance, value, null);
    }
    else if (info is MethodInfo)
    {
      (info as MethodInfo).Invoke(instance, new object[] { value });
    }
    else
    {
      throw new Exception("Unsupported member info type {0}".Args(info.GetType()));
    }
  }
}
