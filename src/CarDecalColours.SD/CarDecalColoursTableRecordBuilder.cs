using System.Collections.Generic;


public class CarDecalColoursTableRecordBuilder : QuickSheetRecordBuilder< CarDecalColourRecord, CarDecalColoursData >
{
	private ColoursTable m_colours;

	public CarDecalColoursTableRecordBuilder(
		IEnumerator< CarDecalColoursData > data_enumerator,
		ColoursTable colours
	) : base( data_enumerator )
	{
		m_colours = colours;
	}

	public override CarDecalColourRecord Create(CarDecalColoursData data)
	{
		return new CarDecalColourRecord( data, m_colours );
	}
}
