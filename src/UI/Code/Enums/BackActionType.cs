/// <summary>
/// What a screen does on the back button (HutchScreenBase.OnBackButton); Default picks by the screen's kind.
/// </summary>
public enum BackActionType
{
	Default,
	Close,
	GoToScreen,
	OpenPopup,
	PreviousScreen,
	RaycastSendBack
}
