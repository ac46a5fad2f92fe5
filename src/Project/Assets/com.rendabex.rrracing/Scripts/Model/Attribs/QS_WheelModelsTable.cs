/*
 * Builds a table of WheelModelRecord rows from a WheelModels asset by enumerating its dataArray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WheelModelsTable : QuickSheetTable<WheelModelRecord, WheelModelsData> 
{
  public WheelModelsTable( WheelModels data ) : base(new WheelModelsTableRecordBuilder(((IEnumerable<WheelModelsData>)data.dataArray).GetEnumerator())) { }
}
