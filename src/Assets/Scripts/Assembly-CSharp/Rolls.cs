/*
 * Asset of roll rows; OnEnable turns a null dataArray into an empty array.
 */
using System;
using Server;

[Serializable]
public class Rolls : ScriptableObjectBase<RollsData>
{
	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new RollsData[0];
		}
	}
}
