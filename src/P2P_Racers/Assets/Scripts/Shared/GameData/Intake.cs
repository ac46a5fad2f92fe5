/*
 * Asset of IntakeData rows; OnEnable turns a null dataArray into an empty one.
 */
using System;
using UnityEngine;

[Serializable]
public class Intake : ScriptableObjectBase<IntakeData> {
	private void OnEnable() {
		if ((this.dataArray == null)) {
			this.dataArray = new IntakeData[0];
		}
	}
}
