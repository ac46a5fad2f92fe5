/*
 * Asset of gold roll rows; OnEnable turns a null dataArray into an empty array.
 */
using System;
using Server;

[Serializable]
public class GoldRoll : ScriptableObjectBase<GoldRollData>
{
	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new GoldRollData[0];
		}
	}
}
