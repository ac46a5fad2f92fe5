/// <summary>
/// A screen's transition animation: the default one, or the screen's own controller.
/// </summary>
public enum ScreenAnimationNames
{
	Default,
	Custom
}
