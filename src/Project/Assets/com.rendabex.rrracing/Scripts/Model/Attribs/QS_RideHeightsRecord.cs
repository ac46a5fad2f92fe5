/*
 * Keeps a read-only copy of one ride height row. It takes the key and bounds at construction and
 * exposes them only through accessor methods.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RideHeightRecord : QuickSheetRecord<RideHeightRecord>
{
	// Fields.
	[SerializeField] private string m_key;
	[SerializeField] private float m_lowest;
	[SerializeField] private float m_highest;	

	// Construction.
	public RideHeightRecord(
    RideHeightsData data
  ) {
    // The values are copied once, so later edits to the RideHeightsData row do not reach this
    // record.
    m_key = data.Key;
    m_lowest = data.Lowest;
    m_highest = data.Highest;
	}

	// Inherited members.
	public override string Key() {
	  return m_key;
	}
    
  // Properties.
  public float Lowest() {
    return m_lowest;
  }

  public float Highest() {
    return m_highest;
  }
}
