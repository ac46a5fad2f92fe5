using System;
using RENDABEX.Common.Logging;
using UnityEngine;

[System.Serializable]
public class BoostSettings : ScriptableObjectBase<BoostSettingsData>
{
  // WARNING! do not access dataArray before this has been called, e.g. during any Awake!
  private void OnEnable() {
    // A null array becomes empty, so tables see zero rows.
    if( dataArray == null ) {
      dataArray = new BoostSettingsData[0];
    }
  }
}
