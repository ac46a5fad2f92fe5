/// <summary>
/// What a rapid action button does when pressed (ZalnoviaRapidActionButton).
/// </summary>
public enum RapidActionType
{
	None,
	Primary,
	Secondary,
	Gas,
	Jump,
	Custom,
	GoToScreen,
	OpenPopup
}
