/*
 * ScriptableObject asset holding the ordered list of per-level LevelData entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevellingAsset : ScriptableObject
{
    public List<LevelData> LevelsData = new List<LevelData>();
}
