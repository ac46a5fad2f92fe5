/*
 * Defines an exception that carries only the message given to its constructor.
 */
using System;

public class AssertionFailed : Exception
{
	public AssertionFailed(string message)
		: base(message)
	{
	}
}
