using System;

/// <summary>
/// The static field, property or method through which the debug panel finds the instance (or instances)
/// of a debuggable class that is not a singleton.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
public class DebugPanelClassInstance : Attribute
{
}
