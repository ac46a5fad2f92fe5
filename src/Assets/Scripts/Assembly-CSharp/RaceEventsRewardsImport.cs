/*
 * Asset of imported race reward rows; OnEnable makes a null dataArray an empty array.
 */
using System;
using Server;

[Serializable]
public class RaceEventsRewardsImport : ScriptableObjectBase<RaceEventsRewardsImportData>
{
	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new RaceEventsRewardsImportData[0];
		}
	}
}
