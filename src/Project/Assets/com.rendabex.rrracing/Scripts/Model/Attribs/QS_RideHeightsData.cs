/*
 * Holds one ride height row: a key plus the lowest and highest values, which RideHeightRecord
 * copies as they are.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RideHeightsData
{
  [SerializeField] private string key;
  public string Key { get { return key; } set { key = value; } }

  /// <summary>
  /// Both bounds are plain floats, and no ordering or range is enforced here.
  /// </summary>
  [SerializeField] private float lowest;
  public float Lowest { get { return lowest; } set { lowest = value; } }

  [SerializeField] private float highest;
  public float Highest { get { return highest; } set { highest = value; } }
}
