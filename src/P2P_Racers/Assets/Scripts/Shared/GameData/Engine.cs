/*
 * Asset of EngineData rows; OnEnable turns a null dataArray into an empty one.
 */
using System;
using UnityEngine;

[Serializable]
public class Engine : ScriptableObjectBase<EngineData> {
	private void OnEnable() {
		if ((this.dataArray == null)) {
			this.dataArray = new EngineData[0];
		}
	}
}
