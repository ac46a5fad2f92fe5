/// <summary>
/// The events of the game's screens: car, race and manufacturer choices, augments.
/// </summary>
public enum GameUIEventCode
{
    CarSelected,
    CarSelectedInShop,
    CarSell,
    RaceSelected,
    RaceStarted,
    ManufacturerSelected,
    AugmentApply,
    AugmentRemove
}
