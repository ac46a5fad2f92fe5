/*
 * Asset of imported condition rows; OnEnable replaces a null dataArray with an empty array.
 */
using System;
using Server;

[Serializable]
public class EntryCriteriaConditionsImport : ScriptableObjectBase<EntryCriteriaConditionsImportData>
{
	private void OnEnable()
	{
		if (dataArray == null)
		{
			dataArray = new EntryCriteriaConditionsImportData[0];
		}
	}
}
