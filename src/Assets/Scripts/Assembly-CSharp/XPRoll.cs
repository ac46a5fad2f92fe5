/*
 * Asset of XP roll rows; OnEnable turns a null dataArray into an empty array.
 */
using System;
using Server;

[Serializable]
public class XPRoll : ScriptableObjectBase<XPRollData>
{
	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new XPRollData[0];
		}
	}
}
