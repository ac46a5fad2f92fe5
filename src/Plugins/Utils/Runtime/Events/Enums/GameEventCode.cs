/// <summary>
/// The game's events: the save, cars, upgrades, the store, races and cameras.
/// </summary>
public enum GameEventCode
{
    Save_Loaded,
    Save_Saved,
    Save_Reset,
    Car_Added,
    Car_Removed,
    Car_IsHeroCar,
    Car_CustomisationAppliedToProfile,
    Car_CustomisationVisualsChanged,
    Hub_MoveToPrevCar,
    Hub_MoveToNextCar,
    Upgrades_StageLevelUp,
    IAP_StoreAvailable,
    IAP_PurchaseStarted,
    IAP_PurchaseComplete,
    IAP_PurchaseFailed,
    IAP_PurchaseCancelled,
    Race_Started,
    Race_Finished,
    Camera_Activated
}
