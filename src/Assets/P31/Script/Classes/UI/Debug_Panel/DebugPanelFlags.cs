using System;

/// <summary>
/// How the debug panel shows a debuggable class: StaticOnly shows its static members only, never instances.
/// </summary>
[Flags]
public enum DebugPanelFlags
{
    None = 0,
    StaticOnly = 1,
}
