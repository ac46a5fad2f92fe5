using System;
using System.Collections.Generic;


[Serializable]
public class CarDecalColoursTable : SortedQuickSheetTable< CarDecalColourRecord, CarDecalColoursData >
{
	public CarDecalColoursTable(CarDecalColours data, ColoursTable colours) 
		:
		base( new CarDecalColoursTableRecordBuilder( ((IEnumerable<CarDecalColoursData>)data.dataArray).GetEnumerator(), colours ) )
	{
	}
}
