using System;

/// <summary>
/// A static method of a debuggable class called once, when the debug panel learns of the class.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class DebugPanelInit : Attribute
{
}
