/*
 * Combines one paints row with the colour and finish records it names, resolving both by key when
 * it is constructed, so later reads need no lookup.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PaintRecord : QuickSheetRecord<PaintRecord>
{
	// Fields.
	[SerializeField] private string m_key;
	[SerializeField] private PaintColourRecord m_paint_colour;
	[SerializeField] private PaintFinishRecord m_paint_finish;

	// Construction.
	public PaintRecord(
    PaintsData data,
    PaintColoursTable paint_colours,
    PaintFinishesTable paint_finishes ) {
    m_key = data.Key;
    // Both tables must be built before this runs. Whatever GetRecord returns for a key is stored
    // as is, and that includes a key the table lacks.
    m_paint_colour = paint_colours.GetRecord(data.Colour);
    m_paint_finish = paint_finishes.GetRecord(data.Finish);
	}

	// Inherited members.
	public override string Key() {
	  return m_key;
	}
    
  // Properties.
  public PaintColourRecord PaintColour() {
    return m_paint_colour;
  }

  public PaintFinishRecord PaintFinish() {
    return m_paint_finish;
  }
}
