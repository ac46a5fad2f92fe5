using System;

/// <summary>
/// Orders a MonoBehaviour class to run just before another script class, e.g. a built-in one without an order of its own.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class ScriptOrderExecuteBeforeAttribute : Attribute
{
	public Type Target { get; private set; }

	public ScriptOrderExecuteBeforeAttribute(Type target)
	{
		Target = target;
	}
}
