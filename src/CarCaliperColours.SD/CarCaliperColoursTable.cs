using System;
using System.Collections.Generic;


[Serializable]
public class CarCaliperColoursTable : SortedQuickSheetTable< CarCaliperColourRecord, CarCaliperColoursData >
{
	public CarCaliperColoursTable(CarCaliperColours data, ColoursTable colours) 
		:
		base( new CarCaliperColoursTableRecordBuilder( ((IEnumerable<CarCaliperColoursData>)data.dataArray).GetEnumerator(), colours ) )
	{
	}
}
