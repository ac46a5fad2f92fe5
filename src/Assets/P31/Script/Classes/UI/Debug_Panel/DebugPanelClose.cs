using System;

/// <summary>
/// A method called when the class's debug panel section (static) or foldout (instance) closes.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class DebugPanelClose : Attribute
{
}
