/*
 * Create is the per-row factory of the base QuickSheetRecordBuilder; it makes one TyreModelRecord
 * from each TyreModelsData row it is given.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class TyreModelsTableRecordBuilder : QuickSheetRecordBuilder<TyreModelRecord, TyreModelsData> 
{
  // Construction.
  public TyreModelsTableRecordBuilder (IEnumerator<TyreModelsData> data_enumerator) : base(data_enumerator) { }

  // Inherited members.
  public override TyreModelRecord Create(TyreModelsData data) {
    return new TyreModelRecord(data);
  }
}
