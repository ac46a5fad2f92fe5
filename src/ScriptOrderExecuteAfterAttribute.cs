using System;

/// <summary>
/// Orders a MonoBehaviour class to run just after another script class, e.g. a built-in one without an order of its own.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class ScriptOrderExecuteAfterAttribute : Attribute
{
	public Type Target { get; private set; }

	public ScriptOrderExecuteAfterAttribute(Type target)
	{
		Target = target;
	}
}
