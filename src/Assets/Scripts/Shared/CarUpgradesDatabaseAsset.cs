/*
 * ScriptableObject holding the per-model upgrade list that CarUpgradesDatabase searches.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarUpgradesDatabaseAsset : ScriptableObject {
    public List<CarUpgradesData> UpgradesDatabase = new List<CarUpgradesData>();
    }
