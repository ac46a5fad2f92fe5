using System;

/// <summary>
/// A button in a debuggable class's debug panel section that calls the method with the given parameters.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class DebugButton : Attribute
{
    public readonly string Name;
    public readonly object[] Parameters;

    public DebugButton(string name, params object[] parameters)
    {
        Name = name;
        Parameters = parameters;
    }
}
