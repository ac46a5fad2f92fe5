/*
 * Holds one wheel model row of three strings, which WheelModelRecord copies as they are; nothing
 * here loads or checks the model or thumbnail.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WheelModelsData
{
  [SerializeField] private string key;
  public string Key { get { return key; } set { key = value; } }

  [SerializeField] private string model;
  public string Model { get { return model; } set { model = value; } }

  [SerializeField] private string thumbnail;
  public string Thumbnail { get { return thumbnail; } set { thumbnail = value; } }
}
