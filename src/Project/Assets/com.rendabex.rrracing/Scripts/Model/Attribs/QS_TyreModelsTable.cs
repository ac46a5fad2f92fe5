/*
 * Builds a table of TyreModelRecord rows from a TyreModels asset by enumerating its dataArray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TyreModelsTable : QuickSheetTable<TyreModelRecord, TyreModelsData> 
{
  public TyreModelsTable( TyreModels data ) : base(new TyreModelsTableRecordBuilder(((IEnumerable<TyreModelsData>)data.dataArray).GetEnumerator())) { }
}
