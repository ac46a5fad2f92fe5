/*
 * Create is the per-row factory of the base QuickSheetRecordBuilder; it makes one RideHeightRecord
 * from each RideHeightsData row it is given.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class RideHeightsTableRecordBuilder : QuickSheetRecordBuilder<RideHeightRecord, RideHeightsData> 
{
  // Construction.
  public RideHeightsTableRecordBuilder (
    IEnumerator<RideHeightsData> data_enumerator) : 
    base(data_enumerator) 
  {
  }

  // Inherited members.
  public override RideHeightRecord Create(RideHeightsData data) {
     return new RideHeightRecord(data);
  }
}
