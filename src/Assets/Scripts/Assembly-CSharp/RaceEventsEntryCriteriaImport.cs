/*
 * Asset of imported entry criteria rows; OnEnable replaces a null dataArray with an empty array.
 */
using System;
using Server;

[Serializable]
public class RaceEventsEntryCriteriaImport : ScriptableObjectBase<RaceEventsEntryCriteriaImportData>
{
	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new RaceEventsEntryCriteriaImportData[0];
		}
	}
}
