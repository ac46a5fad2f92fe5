/*
 * Wraps one paint finish row as a keyed record, converting it once at construction into a
 * PaintMaterialProperties value that callers then read.
 */
using System;
using UnityEngine;
using static CarPaintLibrary;

[System.Serializable]
public class PaintFinishRecord : QuickSheetRecord<PaintFinishRecord>
{
	// Fields.
	[SerializeField] private string m_key;
	[SerializeField] private PaintMaterialProperties m_paint_material_properties;
	
	// Construction.
	public PaintFinishRecord(
    PaintFinishesData data ) {
    m_key = data.Key;
    // The material type goes through the body material conversion here, so the record stores only
    // the converted value; the three roughness floats are passed on unchanged, in constructor
    // order.
    m_paint_material_properties = new PaintMaterialProperties(data.Key, MaterialTypeToBodyMaterialConversion.Convert(data.MATERIALTYPE), data.Paintroughness, data.Clearcoatroughness, data.Clearcoatreflectionroughness);
	}

	// Inherited members.
	public override string Key() {
	  return m_key;
	}

	// Properties.
	public PaintMaterialProperties PaintMaterialProperties() {
	  return m_paint_material_properties;
	}
}
