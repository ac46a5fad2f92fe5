/*
 * Builds the PaintRecord table. The colour and finish tables must be built first, because each
 * record resolves its references while it is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PaintsTable : QuickSheetTable<PaintRecord, PaintsData>
{
  /// <summary>
  /// The cast to IEnumerable&lt;PaintsData&gt; is needed because an array's own GetEnumerator is
  /// non-generic.
  /// </summary>
  public PaintsTable(
    Paints paints,
    PaintColoursTable paint_colours,
    PaintFinishesTable paint_finishes) : 
    base( 
      new PaintsTableRecordBuilder(
        ((IEnumerable<PaintsData>)paints.dataArray).GetEnumerator(),
        paint_colours,
        paint_finishes
      )
    )
  { 
  }
}
