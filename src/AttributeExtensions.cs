/*
 * Class-only attribute holding one readonly subpath string, set by its constructor.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class PersistSubPath : Attribute
{

	public readonly string Value;

	public PersistSubPath(string subpath)
	{
		Value = subpath;
	}
}
