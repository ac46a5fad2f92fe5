using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Marks a class for the debug panel: DebuggableClassRenderer gives it a section showing its DebugView
/// members and editing its DebugEdit members.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
public class DebuggableClass : Attribute
{
    public readonly DebugPanelFlags Flags;

    public DebuggableClass(DebugPanelFlags flags)
    {
        Flags = flags;
    }

    /// <summary>
    /// The fields and properties of type to show in the debug panel, each with whether it may be edited.
    /// </summary>
    public IEnumerable<KeyValuePair<MemberInfo, bool>> GetDebuggableMembers(Type type)
    {
        const BindingFlags memberFlags = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic |
                                         BindingFlags.Instance | BindingFlags.Static;

        foreach (MemberInfo member in type.GetMembers(memberFlags))
        {
            if (!(member is FieldInfo) && !(member is PropertyInfo))
            {
                continue;
            }

            if (member.GetAttribute<DebugEdit>() != null)
            {
                yield return new KeyValuePair<MemberInfo, bool>(member, true);
            }
            else if (member.GetAttribute<DebugView>() != null)
            {
                yield return new KeyValuePair<MemberInfo, bool>(member, false);
            }
        }
    }
}
