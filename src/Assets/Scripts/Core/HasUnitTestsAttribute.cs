using System;

/// <summary>
/// Marks a class that has a static RunUnitTests method, made of UnitTest checks.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class HasUnitTestsAttribute : Attribute
{
}
