/*
 * Serializable pairing of a car model name with its upgrade data.
 */
using UnityEngine;

[System.Serializable]
public class CarUpgradesData {
    
    public string ModelName;
    
    public CarUpgrades Upgrades;
    }
