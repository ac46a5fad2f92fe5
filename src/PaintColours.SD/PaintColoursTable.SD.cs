/*
 * Holds paint colour definitions read from spreadsheet rows. PaintColourRecord parses the row's
 * colour strings with QuickSheetColourField.Parse. It passes them, with the fresnel powers, flake
 * noise scale and normal map scale, into a CarPaintLibrary.PaintColorProperties named by the row
 * key. The preview colour is parsed separately, and PaintColours is the asset that keeps the rows.
 */
using System;
using UnityEngine;


[Serializable]
public class PaintColourRecord : QuickSheetRecord< PaintColourRecord >
{
	public PaintColourRecord(PaintColoursData data)
	{
		// The key is stored first because it also names the PaintColorProperties built next; all
		// parsing is done once in this constructor.
		m_key = data.Key;
		
		//	construct colour properties
		m_paint_colour_properties = new CarPaintLibrary.PaintColorProperties( m_key,
		                                                                      QuickSheetColourField.Parse(data.Diffusecolourf0),
		                                                         			  QuickSheetColourField.Parse(data.Diffusecolourf90),
		                                                					  data.Diffusefresnelpower,
		                                                        			  QuickSheetColourField.Parse(data.Speccolourf0),
		                                                        			  QuickSheetColourField.Parse(data.Speccolourf90),
		                                                        			  data.Specfresnelpower,
		                                                                      data.Flakenoisescale,
		                                                                      data.Normalmapscale,
		                                                                      QuickSheetColourField.Parse(data.Clearcoatspeccolour)
		                                                                      );

		//	parse colour values		
		m_preview_colour = QuickSheetColourField.Parse(data.Previewcolour);
	}

	public override string Key()
	{
		return m_key;
	}

	public CarPaintLibrary.PaintColorProperties PaintColourProperties()
	{
		return m_paint_colour_properties;
	}

	public Color PreviewColour()
	{
		return m_preview_colour;
	}
	
	[SerializeField]
	private string m_key;

	[SerializeField]
	private CarPaintLibrary.PaintColorProperties m_paint_colour_properties;

	[SerializeField]
	private Color m_preview_colour;
}

[Serializable]
public class PaintColours : ScriptableObjectBase< PaintColoursData >
{
	/// <summary>
	/// Sets dataArray to an empty array when null, so code enumerating the rows after enabling
	/// finds an empty array instead of null.
	/// </summary>
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new PaintColoursData[0];
		}
	}
}
