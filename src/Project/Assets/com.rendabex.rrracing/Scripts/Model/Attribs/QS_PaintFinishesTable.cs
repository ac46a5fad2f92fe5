/*
 * Builds a table of PaintFinishRecord rows from a PaintFinishes asset by enumerating its dataArray
 * through a record builder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PaintFinishesTable : QuickSheetTable<PaintFinishRecord, PaintFinishesData> 
{
  public PaintFinishesTable( PaintFinishes data ) : base(new PaintFinishesTableRecordBuilder(((IEnumerable<PaintFinishesData>)data.dataArray).GetEnumerator())) { }
}
