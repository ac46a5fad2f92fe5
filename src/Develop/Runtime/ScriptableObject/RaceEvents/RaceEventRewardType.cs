/// <summary>
/// The prizes of a race event that the race popup lists.
/// </summary>
public enum RaceEventRewardType
{
    CashForWin,
    GoldForWin,
    CarToUnlockForWin,
    TierToUnlockForWin,
    CashPerOvertake
}
