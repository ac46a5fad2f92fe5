/*
 * Create is the per-row factory of the base QuickSheetRecordBuilder; it makes one WheelModelRecord
 * from each WheelModelsData row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class WheelModelsTableRecordBuilder : QuickSheetRecordBuilder<WheelModelRecord, WheelModelsData> 
{
  public WheelModelsTableRecordBuilder (IEnumerator<WheelModelsData> data) : base(data) 
  {

  }

  public override WheelModelRecord Create(WheelModelsData data) {
    return new WheelModelRecord(data);
  }
}
