using System;

/// <summary>
/// The edges of a GUIStyle's padding or margin that GUIStyleExtensions.Strip sets to zero.
/// </summary>
[Flags]
public enum StripEdge
{
	Left = 1,
	Right = 2,
	Top = 4,
	Bottom = 8,
	All = Left | Right | Top | Bottom,
}
