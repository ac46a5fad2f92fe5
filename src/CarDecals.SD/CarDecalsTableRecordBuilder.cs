using System.Collections.Generic;


public class CarDecalsTableRecordBuilder : QuickSheetRecordBuilder< CarDecalRecord, CarDecalsData >
{
	private DecalsTable m_decals;

	public CarDecalsTableRecordBuilder(
		IEnumerator< CarDecalsData > data_enumerator,
		DecalsTable decals
	) : base( data_enumerator )
	{
		m_decals = decals;
	}

	public override CarDecalRecord Create(CarDecalsData data)
	{
		return new CarDecalRecord( data, m_decals );
	}
}
