/*
 * Turns enum values into display text, preferring a DescriptionAttribute on the value's field over
 * the name.
 */
using System;
using System.ComponentModel;
using System.Reflection;


public static class EnumExtensions
{
	public static string Description(this Enum value)
	{
    // A value with no single named field, such as an undefined number, gives null here and falls
    // back to the name.
    var field = value.GetType().GetField(value.ToString());
    var desc = (field != null) ? field.GetAttribute<DescriptionAttribute>() : null;
    return (desc != null) ? desc.Description : value.ToString().Replace("_", " ");
	}
  
  public static string Quote(this Enum value)
  {
    return value.ToString().Quote();
  }
}
