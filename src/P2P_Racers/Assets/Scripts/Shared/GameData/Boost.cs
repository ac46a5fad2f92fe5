/*
 * Asset of BoostData rows; OnEnable turns a null dataArray into an empty one.
 */
using System;
using UnityEngine;

[Serializable]
public class Boost : ScriptableObjectBase<BoostData> {
	private void OnEnable() {
		if ((this.dataArray == null)) {
			this.dataArray = new BoostData[0];
		}
	}
}
