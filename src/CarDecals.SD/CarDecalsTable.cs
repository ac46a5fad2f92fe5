using System;
using System.Collections.Generic;


[Serializable]
public class CarDecalsTable : SortedQuickSheetTable< CarDecalRecord, CarDecalsData >
{
	public CarDecalsTable(CarDecals data, DecalsTable decals) 
		:
		base( new CarDecalsTableRecordBuilder( ((IEnumerable<CarDecalsData>)data.dataArray).GetEnumerator(), decals ) )
	{
	}
}
