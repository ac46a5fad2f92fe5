/*
 * Asset of TyresData rows; OnEnable turns a null dataArray into an empty one.
 */
using System;
using UnityEngine;

[Serializable]
public class Tyres : ScriptableObjectBase<TyresData> {
	private void OnEnable() {
		if ((this.dataArray == null)) {
			this.dataArray = new TyresData[0];
		}
	}
}
