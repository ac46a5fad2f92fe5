/*
 * Holds one paint colour row as Unity-serialized private fields, each exposed through a read-write
 * property. PaintColoursTableRecordBuilder passes each row to the PaintColourRecord constructor
 * when a PaintColoursTable is built.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PaintColoursData
{
  /// <summary>
  /// PaintRecord resolves its colour by passing PaintsData.Colour to PaintColoursTable.GetRecord,
  /// so that string is looked up against row keys like this one.
  /// </summary>
  [SerializeField] private string key;
  public string Key { get { return key; } set { key = value; } }

  /// <summary>
  /// Colours are kept as strings, not Unity Color values, so any parsing happens wherever they are
  /// read; nothing here checks their format.
  /// </summary>
  [SerializeField] private string diffusecolourf0;
  public string Diffusecolourf0 { get { return diffusecolourf0; } set { diffusecolourf0 = value; } }

  [SerializeField] private string diffusecolourf90;
  public string Diffusecolourf90 { get { return diffusecolourf90; } set { diffusecolourf90 = value; } }

  /// <summary>
  /// The power and scale values are plain floats with no range check, so zero or negative values
  /// are stored as given.
  /// </summary>
  [SerializeField] private float diffusefresnelpower;
  public float Diffusefresnelpower { get { return diffusefresnelpower; } set { diffusefresnelpower = value; } }

  [SerializeField] private string speccolourf0;
  public string Speccolourf0 { get { return speccolourf0; } set { speccolourf0 = value; } }

  [SerializeField] private string speccolourf90;
  public string Speccolourf90 { get { return speccolourf90; } set { speccolourf90 = value; } }

  [SerializeField] private float specfresnelpower;
  public float Specfresnelpower { get { return specfresnelpower; } set { specfresnelpower = value; } }

  [SerializeField] private float flakenoisescale;
  public float Flakenoisescale { get { return flakenoisescale; } set { flakenoisescale = value; } }

  [SerializeField] private float normalmapscale;
  public float Normalmapscale { get { return normalmapscale; } set { normalmapscale = value; } }

  [SerializeField] private string clearcoatspeccolour;
  public string Clearcoatspeccolour { get { return clearcoatspeccolour; } set { clearcoatspeccolour = value; } }

  [SerializeField] private string previewcolour;
  public string Previewcolour { get { return previewcolour; } set { previewcolour = value; } }
}
