/*
 * Create is the per-row factory of the base QuickSheetRecordBuilder; it makes one
 * PaintColourRecord from one PaintColoursData row and keeps no state of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class PaintColoursTableRecordBuilder : QuickSheetRecordBuilder<PaintColourRecord, PaintColoursData> 
{
  public PaintColoursTableRecordBuilder (IEnumerator<PaintColoursData> data_enumerator) : base(data_enumerator) { }

  public override PaintColourRecord Create(PaintColoursData data) {
    return new PaintColourRecord(data);
  }
}
