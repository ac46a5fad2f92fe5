/*
 * Asset of GearboxData rows; OnEnable turns a null dataArray into an empty one.
 */
using System;
using UnityEngine;

[Serializable]
public class Gearbox : ScriptableObjectBase<GearboxData> {
	private void OnEnable() {
		if ((this.dataArray == null)) {
			this.dataArray = new GearboxData[0];
		}
	}
}
