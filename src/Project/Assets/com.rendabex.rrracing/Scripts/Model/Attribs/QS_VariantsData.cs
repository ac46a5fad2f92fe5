/*
 * Holds one variant row: a car GUID and a variant string, exposed through read-write properties.
 */
using System;
using UnityEngine;

[System.Serializable]
public class VariantsData
{
	[SerializeField] private GUID carguid;
	public GUID Carguid { get { return carguid; } set { carguid = value; } }

	[SerializeField] private string variant;
	public string Variant { get { return variant; } set { variant = value; } }
}
