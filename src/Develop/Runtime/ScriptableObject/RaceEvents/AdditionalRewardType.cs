/// <summary>
/// The extra prize of a race event (RaceEventReward), if any.
/// </summary>
public enum AdditionalRewardType
{
    None,
    Car
}
