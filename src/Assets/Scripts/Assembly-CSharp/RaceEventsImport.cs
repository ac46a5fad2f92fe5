/*
 * Asset of imported race event rows; OnEnable swaps a null dataArray for an empty one.
 */
using System;
using Server;

[Serializable]
public class RaceEventsImport : ScriptableObjectBase<RaceEventsImportData>
{
	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new RaceEventsImportData[0];
		}
	}
}
