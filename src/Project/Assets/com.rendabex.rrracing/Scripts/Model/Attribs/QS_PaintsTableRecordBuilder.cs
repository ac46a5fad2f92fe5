/*
 * Creates PaintRecord objects from paints rows. It holds the colour and finish tables given at
 * construction so that each Create call can resolve the keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class PaintsTableRecordBuilder : QuickSheetRecordBuilder<PaintRecord, PaintsData> 
{
  // Internal data.
  private PaintColoursTable m_paint_colours = null;
  private PaintFinishesTable m_paint_finishes = null;

  // Construction.
  public PaintsTableRecordBuilder (
    IEnumerator<PaintsData> data_enumerator,
    PaintColoursTable paint_colours,
    PaintFinishesTable paint_finishes ) : 
    base(data_enumerator) 
  {
    // The tables are held by reference, so Create resolves keys against their contents at the time
    // it runs; if null tables are passed, Create fails when PaintRecord calls GetRecord on them.
    m_paint_colours = paint_colours;
    m_paint_finishes = paint_finishes;
  }

  // Inherited members.
  public override PaintRecord Create(PaintsData data) {
    return new PaintRecord(data, m_paint_colours, m_paint_finishes);
  }
}
