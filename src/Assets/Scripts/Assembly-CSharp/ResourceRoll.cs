/*
 * Asset of resource roll rows; OnEnable turns a null dataArray into an empty array.
 */
using System;
using Server;

[Serializable]
public class ResourceRoll : ScriptableObjectBase<ResourceRollData>
{
	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new ResourceRollData[0];
		}
	}
}
