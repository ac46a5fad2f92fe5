/*
 * Turns rows of colour definitions into a keyed table, which the car wheel and window colour
 * tables resolve names against. Each ColoursData row holds its colours as text. ColourRecord
 * parses the diffuse, specular and preview colours with QuickSheetColourField.Parse at
 * construction, and bundles the key, diffuse, specular and roughness into a
 * CarPaintLibrary.ColorProperties. This table derives from QuickSheetTable rather than the sorted
 * variant and defines no ordering.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class ColourRecord : QuickSheetRecord< ColourRecord >
{
	public ColourRecord(ColoursData data)
	{
		// Parsing happens once here, so callers of ColorProperties and PreviewColour get ready
		// Color values and never the text.
		m_key = data.Key;
		
		//	construct colour properties
		m_colour_properties = new CarPaintLibrary.ColorProperties( m_key, QuickSheetColourField.Parse(data.Diffuse), QuickSheetColourField.Parse(data.Specular), data.Roughness );

		//	parse colour values		
		m_preview_colour = QuickSheetColourField.Parse(data.Previewcolour);
	}

	public override string Key()
	{
		return m_key;
	}

	public CarPaintLibrary.ColorProperties ColorProperties()
	{
		return m_colour_properties;
	}

	public Color PreviewColour()
	{
		return m_preview_colour;
	}
	
	[SerializeField]
	private string m_key;

	[SerializeField]
	private CarPaintLibrary.ColorProperties m_colour_properties;

	[SerializeField]
	private Color m_preview_colour;
}

[Serializable]
public class Colours : ScriptableObjectBase< ColoursData >
{
	private void OnEnable()
	{
		if(dataArray == null)
		{
			dataArray = new ColoursData[0];
		}
	}
}

[Serializable]
public class ColoursData
{
	[SerializeField]
	private string key;

	public string Key
	{
		get
		{
			return key;
		}
		set
		{
			this.key = value;
		}
	}


	[SerializeField]
	private string diffuse;

	public string Diffuse
	{
		get
		{
			return diffuse;
		}
		set
		{
			this.diffuse = value;
		}
	}


	[SerializeField]
	private string specular;

	public string Specular
	{
		get
		{
			return specular;
		}
		set
		{
			this.specular = value;
		}
	}


	[SerializeField]
	private float roughness;

	public float Roughness
	{
		get
		{
			return roughness;
		}
		set
		{
			this.roughness = value;
		}
	}


	[SerializeField]
	private string previewcolour;

	public string Previewcolour
	{
		get
		{
			return previewcolour;
		}
		set
		{
			this.previewcolour = value;
		}
	}
}

[Serializable]
public class ColoursTable : QuickSheetTable< ColourRecord, ColoursData >
{
	/// <summary>
	/// Takes only the asset, since colour records depend on no other table, so this one can be
	/// built before the tables that look colours up.
	/// </summary>
	public ColoursTable(Colours colours) : base( new ColoursTableRecordBuilder( ((IEnumerable<ColoursData>)colours.dataArray).GetEnumerator() ) )
	{
	}
}

public class ColoursTableRecordBuilder : QuickSheetRecordBuilder< ColourRecord, ColoursData >
{
	public ColoursTableRecordBuilder(IEnumerator< ColoursData > data_enumerator) : base( data_enumerator )
	{
	}

	public override ColourRecord Create(ColoursData data)
	{
		return new ColourRecord( data );
	}
}
