/// <summary>
/// The standard UI tags that the FTUE looks for; Custom names the tag by a string.
/// </summary>
public enum UITagNames
{
	None,
	Custom
}
