/*
 * Holds one boost settings row keyed by GUID. It gives a torque percentage and a duration, each in
 * a base form and an upgraded form.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BoostSettingsData
{
	[SerializeField] private GUID guid;
	public GUID GUID { get { return guid; } set { guid = value; } }

	[SerializeField] private float boostpercenttorque;
	public float Boostpercenttorque { get { return boostpercenttorque; } set { boostpercenttorque = value; } }

	/// <summary>
	/// The upgraded values sit beside the base values. Nothing here chooses between them or checks
	/// their ranges, so zero or negative values are kept as given.
	/// </summary>
	[SerializeField] private float boostpercenttorqueupgraded;
	public float Boostpercenttorqueupgraded { get { return boostpercenttorqueupgraded; } set { boostpercenttorqueupgraded = value; } }

	[SerializeField] private float boostduration;
	public float Boostduration { get { return boostduration; } set { boostduration = value; } }

	[SerializeField] private float boostdurationupgraded;
	public float Boostdurationupgraded { get { return boostdurationupgraded; } set { boostdurationupgraded = value; } }
}
