/// <summary>
/// The popups of the ScreenManager prefab's list, in its order; their resource indices follow the screens'.
/// </summary>
public enum PopupNames
{
	None,
	MessagePopup,
	ConfirmationPopup,
	PurchaseConfirmationPopup,
	IAPBlockerPopup,
	CarInventoryPopup,
	CarInfoPopup,
	CarSelectPopup,
	ManufacturerSelectPopup,
	AugmentsPopup,
	LootCrateRewardPopup,
	OutOfFuelPopup,
	RacePopup,
	BossRacePopup,
	LadderRacePopup,
	SuperBoostRaceChallengePopup,
	SuperBoostRaceFreeRetryPopup,
	SuperBoostRaceIAPPopup,
	LevelUpRewardPopup,
	PauseRacePopup
}
