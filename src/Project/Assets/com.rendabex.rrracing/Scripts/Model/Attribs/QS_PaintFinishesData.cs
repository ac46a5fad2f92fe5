/*
 * Holds one paint finish row as serialized fields with read-write properties; PaintFinishRecord
 * reads all five when it builds its material properties.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PaintFinishesData
{
  [SerializeField] private string key;
  public string Key { get { return key; } set { key = value; } }

  [SerializeField] private MaterialType materialtype;
  public MaterialType MATERIALTYPE { get { return materialtype; } set { materialtype = value; } }

  /// <summary>
  /// The roughness floats have no range check here, and whatever is stored is passed on as is.
  /// </summary>
  [SerializeField] private float paintroughness;
  public float Paintroughness { get { return paintroughness; } set { paintroughness = value; } }

  [SerializeField] private float clearcoatroughness;
  public float Clearcoatroughness { get { return clearcoatroughness; } set { clearcoatroughness = value; } }

  [SerializeField] private float clearcoatreflectionroughness;
  public float Clearcoatreflectionroughness { get { return clearcoatreflectionroughness; } set { clearcoatreflectionroughness = value; } }
}
