/// <summary>
/// The kinds of loot crate, each opened with keys of its own kind.
/// </summary>
public enum LootCrateType
{
    Bronze,
    Silver,
    Gold,
    Platinum
}
