using System;
using RENDABEX.Common.Logging;
using UnityEngine;

///#Columns=[GUID:guid,displayname,modelname,manufacturer,Enabled:enabled,sortingorder,basepp,stars,tier,cost,goldcost,salecost,availableinstore,grippyness,acceleration,topspeed,grip,weight,boost,usetiertorque,Startdata:startdata,Boostsetting:boostsetting]

[System.Serializable]
public class Cars : ScriptableObjectBase<CarsData>
{
  // WARNING! do not access dataArray before this has been called, e.g. during any Awake!
  private void OnEnable() {
    // A null array becomes empty, so tables see zero cars and nothing throws.
    if( dataArray == null ) {
      dataArray = new CarsData[0];
    }
  }
}
