using System.Collections.Generic;


public class CarCaliperColoursTableRecordBuilder : QuickSheetRecordBuilder< CarCaliperColourRecord, CarCaliperColoursData >
{
	private ColoursTable m_colours;

	public CarCaliperColoursTableRecordBuilder(
		IEnumerator< CarCaliperColoursData > data_enumerator,
		ColoursTable colours
	) : base( data_enumerator )
	{
		m_colours = colours;
	}

	public override CarCaliperColourRecord Create(CarCaliperColoursData data)
	{
		return new CarCaliperColourRecord( data, m_colours );
	}
}
