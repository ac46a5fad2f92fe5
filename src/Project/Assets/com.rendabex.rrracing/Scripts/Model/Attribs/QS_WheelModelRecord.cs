/*
 * Keeps a read-only copy of one wheel model row. It takes the key, model and thumbnail at
 * construction and exposes them through accessor methods.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WheelModelRecord : QuickSheetRecord<WheelModelRecord>
{
	// Fields.
	[SerializeField] private string m_key;
	[SerializeField] private string m_model;
	[SerializeField] private string m_thumbnail;

	// Construction.
	public WheelModelRecord(
    WheelModelsData data
  ) {
    // The values are copied once, so later edits to the WheelModelsData row do not reach this
    // record.
    m_key = data.Key;
    m_model = data.Model;
    m_thumbnail = data.Thumbnail;
	}

	// Inherited members.
	public override string Key() {
	  return m_key;
	}
    
  // Properties.
  public string Thumbnail() {
    return m_thumbnail;
  }

  public string Model() {
    return m_model;
  }
}
