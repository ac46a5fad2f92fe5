/*
 * ScriptableObject asset holding the LootCrateData list that LootCratesDatabase searches.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootCratesDatabaseAsset : ScriptableObject
{
    public List<LootCrateData> Data = new List<LootCrateData>();
}
