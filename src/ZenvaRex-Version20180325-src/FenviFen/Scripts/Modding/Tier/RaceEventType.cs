/// <summary>
/// The kinds of event of a tier (TierData), in the order of its fields.
/// </summary>
public enum RaceEventType
{
	Boss,
	Ladder,
	EasyMoney,
	Daily,
	DoublePayout
}
