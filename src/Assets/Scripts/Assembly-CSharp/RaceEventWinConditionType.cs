/// <summary>
/// What a race event is won by; its parameter (RaceEventWinCondition.m_param) is the position or amount to reach.
/// </summary>
public enum RaceEventWinConditionType
{
	Position,
	DriftingDistance,
	DraftingDistance,
	AirTime
}
