using System;
using RENDABEX.Common.Logging;
using UnityEngine;

[System.Serializable]
public class Paints : ScriptableObjectBase<PaintsData>
{
  // WARNING! do not access dataArray before this has been called, e.g. during any Awake!
  private void OnEnable() {
    // A null array becomes empty, so tables see zero rows.
    if( dataArray == null ) {
      dataArray = new PaintsData[0];
    }
  }
}
