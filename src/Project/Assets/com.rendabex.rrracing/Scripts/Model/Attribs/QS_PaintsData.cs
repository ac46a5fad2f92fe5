/*
 * Holds one paint row: its own key, plus the keys of a colour row and a finish row, which
 * PaintRecord resolves through their tables.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PaintsData
{
  [SerializeField] private string key;
  public string Key { get { return key; } set { key = value; } }

  [SerializeField] private string colour;
  public string Colour { get { return colour; } set { colour = value; } }

  [SerializeField] private string finish;
  public string Finish { get { return finish; } set { finish = value; } }
}
