using System;
using RENDABEX.Common.Logging;
using UnityEngine;

[System.Serializable]
public class UpgradeAugments : ScriptableObjectBase<UpgradeAugmentsData>
{
  // WARNING! do not access dataArray before this has been called, e.g. during any Awake!
  private void OnEnable() {
    if( dataArray == null ) {
      dataArray = new UpgradeAugmentsData[0];
    }
  }
}
