/*
 * Builds a table of RideHeightRecord rows from a RideHeights asset by enumerating its dataArray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RideHeightsTable : QuickSheetTable<RideHeightRecord, RideHeightsData> 
{
  public RideHeightsTable( RideHeights data ) : base(new RideHeightsTableRecordBuilder(((IEnumerable<RideHeightsData>)data.dataArray).GetEnumerator())) { }
}
