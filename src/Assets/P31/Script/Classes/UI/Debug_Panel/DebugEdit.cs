using System;

/// <summary>
/// Edits a field or property of a debuggable class in the debug panel, with the control for its type or,
/// when given, a DebugMember renderer type made for the member.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DebugEdit : Attribute
{
    public readonly Type RendererType;

    public DebugEdit(Type rendererType)
    {
        RendererType = rendererType;
    }
}
