/// <summary>
/// The overlays of the ScreenManager prefab's list, in its order; their resource indices follow the popups'.
/// </summary>
public enum OverlayNames
{
	None,
	UITooltipOverlay,
	SmallCarBar,
	CarScreenTutorialOverlay,
	RacePopupTutorialOverlay,
	UpgradeScreenTutorialOverlay,
	HUDTutorialOverlay,
	TopBar
}
