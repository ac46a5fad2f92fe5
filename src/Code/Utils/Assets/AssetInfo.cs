/*
 * Names an asset by its name and a type-name string, and orders assets by type, then by name.
 */
using UnityEngine;
using System;

[Serializable]
public struct AssetInfo : IComparable
{
  public string Type;
  public string Name;

  public AssetInfo(string name, Type type) : this(name, TypeUtils.Name(type, false)) { }
  public AssetInfo(string name, string type)
  {
    Name = name;
    Type = type;
  }

  public AssetInfo(UnityEngine.Object obj)
  {
    Name = obj.name;
    Type = TypeUtils.Name(obj.GetType(), false);
  }

  /// <summary>
  /// Looks up the type only in the assembly that defines UnityEngine.Object, and returns null if
  /// the name is not found there.
  /// </summary>
  public Type GetTypeObject()
  {
    return System.Reflection.Assembly.GetAssembly(typeof(UnityEngine.Object)).GetType(Type);
  }

  public override string ToString()
  {
    return string.Format("<{0}> {1}", Type, ValueUtils.ToString(Name));
  }

  public int CompareTo(AssetInfo other)
  {
    int result = Type.CompareTo(other.Type);
    return result != 0 ? result : Name.CompareTo(other.Name);
  }

  /// <summary>
  /// Unboxing throws if other is null or is not an AssetInfo.
  /// </summary>
  public int CompareTo(object other)
  {
    return CompareTo((AssetInfo)other);
  }
}
