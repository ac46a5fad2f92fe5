/*
 * Serializable pair of a win condition type and one integer parameter, both set by the
 * constructor.
 */
using System;

[Serializable]
public class RaceEventWinCondition
{
	public RaceEventWinConditionType m_type;

	public int m_param;

	public RaceEventWinCondition(RaceEventWinConditionType type, int param)
	{
		m_type = type;
		m_param = param;
	}
}
