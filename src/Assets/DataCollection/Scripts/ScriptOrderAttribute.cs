using System;

/// <summary>
/// The script execution order of a MonoBehaviour class: lower orders run their Awake, Update etc. first.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class ScriptOrderAttribute : Attribute
{
    public int Order { get; private set; }

    public ScriptOrderAttribute(int order)
    {
        Order = order;
    }
}
