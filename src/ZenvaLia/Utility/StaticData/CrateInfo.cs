/*
 * ScriptableObject table of CrateInfoData rows; OnEnable turns a null dataArray into an empty
 * array.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

[Serializable]
public class CrateInfo : ScriptableObjectBase<CrateInfoData>
{
    private void OnEnable()
    {
        if (dataArray == null)
        {
            dataArray = new CrateInfoData[0];
        }
    }
}
