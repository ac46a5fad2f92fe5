using System;

/// <summary>
/// Shows a field or property of a debuggable class in the debug panel, without editing it.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DebugView : Attribute
{
}
