/*
 * Asset of ExhaustData rows; OnEnable turns a null dataArray into an empty one.
 */
using System;
using UnityEngine;

[Serializable]
public class Exhaust : ScriptableObjectBase<ExhaustData> {
	private void OnEnable() {
		if ((this.dataArray == null)) {
			this.dataArray = new ExhaustData[0];
		}
	}
}
