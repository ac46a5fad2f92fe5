/*
 * Create is the per-row factory of the base QuickSheetRecordBuilder; it turns one
 * PaintFinishesData row into one PaintFinishRecord and keeps no state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class PaintFinishesTableRecordBuilder : QuickSheetRecordBuilder<PaintFinishRecord, PaintFinishesData> 
{
  public PaintFinishesTableRecordBuilder (IEnumerator<PaintFinishesData> data_enumerator) : base(data_enumerator) { }

  public override PaintFinishRecord Create(PaintFinishesData data) {
    return new PaintFinishRecord(data);
  }
}
