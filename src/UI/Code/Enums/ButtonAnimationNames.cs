/// <summary>
/// A button's animation: the default one, or the button's own controller.
/// </summary>
public enum ButtonAnimationNames
{
	Default,
	Custom
}
