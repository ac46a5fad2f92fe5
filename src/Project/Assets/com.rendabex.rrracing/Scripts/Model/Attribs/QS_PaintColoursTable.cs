/*
 * Builds a table of PaintColourRecord rows from a PaintColours asset by giving a record builder a
 * generic enumerator over its dataArray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PaintColoursTable : QuickSheetTable<PaintColourRecord, PaintColoursData> 
{
  public PaintColoursTable( PaintColours data ) : base(new PaintColoursTableRecordBuilder(((IEnumerable<PaintColoursData>)data.dataArray).GetEnumerator())) { }
}
