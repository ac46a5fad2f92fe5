/*
 * Serves per-model upgrade stages, plus augment and resource rows, from three assets assigned in
 * the Inspector, and runs the timed upgrade flow on the saved game. StartCarUpgrade charges cash
 * and stamps a finish time on the current car's upgrade entry. Update polls UpdatePendingUpgrades
 * about once a second to complete entries whose time has passed, and SkipCarUpgrade completes one
 * at once. Both completion paths go through UpgradeCar. GetCarUpgradesValue prices a car's
 * completed stages from the same tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarUpgradesDatabase : MonoBehaviour {
    [SerializeField]
    private CarUpgradesDatabaseAsset m_upgradesData = null;
    
    [SerializeField]
    private UpgradeAugments m_augmentsData = null;
    
    [SerializeField]
    private UpgradeResources m_resourcesData = null;
    
    public UpgradeAugmentsData[] Augments {
        get {
            return this.m_augmentsData.dataArray;
        }
    }
    
    public UpgradeResourcesData[] Resources {
        get {
            return this.m_resourcesData.dataArray;
        }
    }
    
    /// <summary>
    /// Linear, case-sensitive match on ModelName, with the first matching entry winning. ToArray
    /// copies the list on each call. With no match it logs an error under Topic.Cars and returns
    /// null.
    /// </summary>
    public CarUpgrades GetUpgradesForModel(string modelName) {
        CarUpgradesData[] dataArray = this.m_upgradesData.UpgradesDatabase.ToArray();
        foreach (CarUpgradesData element in dataArray) {
            if ((element.ModelName == modelName)) {
                return element.Upgrades;
            }
        }
        Debug.LogError(Topic.Cars, "Can\'t find upgrades data for car with model name {0}", new object[] {
                    modelName.Quote()});
        return null;
    }
    
    /// <summary>
    /// Totals the cost of completed stages, indices 0 to Level-1, for every upgrade type the car
    /// has. Example: Level 2 with stage cash 100 and 250 gives upgradesValue 350, and a valid slot
    /// needing 3 of a resource priced 20 adds 60 to resourcesValue. The stage at index Level, which
    /// is still being delivered, is not counted. Both outputs stay 0 for a car with no levels.
    /// </summary>
    public void GetCarUpgradesValue(GUID savedCarID, out int upgradesValue, out int resourcesValue) {
        Save.CarSaveData savedCar = HutchSaveManager<Save>.Current.GetCarByID(savedCarID);
        CarData carData = CarDatabase.GetByGuid(savedCar.CarDataGuid);
        CarUpgrades upgradesForModel = this.GetUpgradesForModel(carData.ModelName);
        upgradesValue = 0;
        resourcesValue = 0;
        Dictionary<CarUpgradeType, Save.CarUpgradeLevelSaveData>.Enumerator enumerator = savedCar.UpgradeLevels.GetEnumerator();
        while (enumerator.MoveNext()) {
            int num = enumerator.Current.Value.Level;
            int num2 = 0;
            while ((num2 < num)) {
                upgradesValue = (upgradesValue + upgradesForModel.GetUpgradeStages(enumerator.Current.Key)[num2].StartUpgradeCash);
                
                int upgradeLevel = 0;
                // Exactly five slots are read per stage, so ResourcesIDs and ResourcesAmounts need
                // at least five entries each; slots with an invalid ID are skipped.
                while ((upgradeLevel < 5)) {
                    GUID resourceID = upgradesForModel.GetUpgradeStages(enumerator.Current.Key)[num2].ResourcesIDs[upgradeLevel];
                    if (resourceID.IsValid) {
                        int resourceAmount = upgradesForModel.GetUpgradeStages(enumerator.Current.Key)[num2].ResourcesAmounts[upgradeLevel];
                        resourcesValue = (resourcesValue + (this.GetResource(resourceID).Cashsellprice * resourceAmount));
                    }
                    upgradeLevel = (upgradeLevel + 1);
                }
                num2 = (num2 + 1);
            }
        }
    }
    
    /// <summary>
    /// Returns the first match by ID, or null when none exists; GetResource works the same way on
    /// the resources asset.
    /// </summary>
    public UpgradeAugmentsData GetAugment(GUID id) {
        UpgradeAugmentsData[] dataArray = this.m_augmentsData.dataArray;
        foreach (UpgradeAugmentsData element in dataArray) {
            if ((element.ID == id)) {
                return element;
            }
        }
        return null;
    }
    
    public UpgradeResourcesData GetResource(GUID id) {
        UpgradeResourcesData[] dataArray = this.m_resourcesData.dataArray;
        foreach (UpgradeResourcesData element in dataArray) {
            if ((element.ID == id)) {
                return element;
            }
        }
        return null;
    }
    
    /// <summary>
    /// FindAll returns a new array, empty rather than null when nothing matches; the overloads
    /// without a manufacturer parameter skip that filter.
    /// </summary>
    public UpgradeAugmentsData[] GetAugments(int category, CarUpgradeType type, Manufacturer manufacturer) {
        return System.Array.FindAll(this.m_augmentsData.dataArray, delegate(UpgradeAugmentsData x) {
                    return ((x.CARUPGRADETYPE == type) 
                                && ((x.Category == category) 
                                && (x.MANUFACTURER == manufacturer)));
                });
    }
    
    public UpgradeAugmentsData[] GetAugments(int category, CarUpgradeType type) {
        return System.Array.FindAll(this.m_augmentsData.dataArray, delegate(UpgradeAugmentsData x) {
                    return ((x.CARUPGRADETYPE == type) 
                                && (x.Category == category));
                });
    }
    
    public UpgradeResourcesData[] GetResources(int category, CarUpgradeType type, Manufacturer manufacturer) {
        return System.Array.FindAll(this.m_resourcesData.dataArray, delegate(UpgradeResourcesData x) {
                    return ((x.CARUPGRADETYPE == type) 
                                && ((x.Category == category) 
                                && (x.MANUFACTURER == manufacturer)));
                });
    }
    
    public UpgradeResourcesData[] GetResources(int category, CarUpgradeType type) {
        return System.Array.FindAll(this.m_resourcesData.dataArray, delegate(UpgradeResourcesData x) {
                    return ((x.CARUPGRADETYPE == type) 
                                && (x.Category == category));
                });
    }
    
    /// <summary>
    /// Acts on the save's current car, and the dictionary indexer throws if that car has no entry
    /// for upgradeType. DeliveryTime counts minutes: a value of 30 sets the finish to now plus 30
    /// minutes, stored as a Unix timestamp for UpdatePendingUpgrades to compare. Cash is taken
    /// here, at the start.
    /// </summary>
    public void StartCarUpgrade(CarUpgradeType upgradeType, CarUpgradeStage carUpgradeStage) {
        Save.CarSaveData currentCar = HutchSaveManager<Save>.Current.GetCurrentCar();
        Save.CarUpgradeLevelSaveData upgradeData = currentCar.UpgradeLevels[upgradeType];
        upgradeData.DeliveringNextLevel = true;
        upgradeData.FinishDeliveryTime = System.DateTime.UtcNow.AddMinutes(carUpgradeStage.DeliveryTime).ToUnixTimestamp();
        
        HutchSaveManager<Save>.Current.Cash -= carUpgradeStage.StartUpgradeCash;
        Analytics.CurrencySpent("StartUpgrade", upgradeType.ToString(), carUpgradeStage.StartUpgradeCash);
    }
    
    /// <summary>
    /// Completes the current car's upgrade without waiting for delivery; gold is charged only when
    /// skip is true, so the default completes it for free.
    /// </summary>
    public void SkipCarUpgrade(CarUpgradeType upgradeType, CarUpgradeStage carUpgradeStage, bool skip = false) {
        this.UpgradeCar(HutchSaveManager<Save>.Current.GetCurrentCar(), upgradeType, carUpgradeStage, skip);
    }
    
    /// <summary>
    /// DeliveringNextLevel is cleared as Level is raised, so the poller does not complete the same
    /// entry again. Analytics receive the new level and the stage's StartUpgradeCash, and are
    /// skipped when the car's data isn't found.
    /// </summary>
    private void UpgradeCar(Save.CarSaveData savedCar, CarUpgradeType upgradeType, CarUpgradeStage carUpgradeStage, bool skip) {
        Save.CarUpgradeLevelSaveData currentTypeSaveData = savedCar.UpgradeLevels[upgradeType];
        currentTypeSaveData.DeliveringNextLevel = false;
        currentTypeSaveData.Level = (currentTypeSaveData.Level + 1);
        
        if (skip) {
            HutchSaveManager<Save>.Current.Gold -= carUpgradeStage.SkipUpgradeGold;
            Analytics.CurrencySpent("SkipUpgrade", upgradeType.ToString(), carUpgradeStage.SkipUpgradeGold);
        }

        CarData carData = CarDatabase.GetByGuid(savedCar.CarDataGuid);
        if (carData != null) {
            Analytics.Car.Upgrade(carData, upgradeType, currentTypeSaveData.Level, carUpgradeStage.StartUpgradeCash);
            Analytics.Tutorial.Upgrade(carData, upgradeType, currentTypeSaveData.Level, carUpgradeStage.StartUpgradeCash);
        }
    }
    
    private System.DateTime m_nextUpdate;
    
    /// <summary>
    /// Seeding with the current time makes the first Update run the check at once.
    /// </summary>
    private void Start() {
        this.m_nextUpdate = System.DateTime.UtcNow;
    }
    
    /// <summary>
    /// Completes each flagged entry, on every saved car, whose finish time has passed. It passes
    /// the stage at the current Level, read before UpgradeCar increments it: an entry at Level 2
    /// completes stage 2 and ends at Level 3.
    /// </summary>
    private void UpdatePendingUpgrades() {
        System.Collections.Generic.Dictionary<CarUpgradeType, Save.CarUpgradeLevelSaveData>.Enumerator enumerator;
        System.Collections.Generic.List<Save.CarSaveData> list = HutchSaveManager<Save>.Current.Cars;
        int num = 0;
        while ((num < list.Count)) {
            Save.CarSaveData savedCar = list[num];
            enumerator = savedCar.UpgradeLevels.GetEnumerator();
            while (enumerator.MoveNext()) {
                if (enumerator.Current.Value.DeliveringNextLevel) {
                    System.DateTime finishDeliveryTime = enumerator.Current.Value.FinishDeliveryTime.FromUnixTimestamp().ToUniversalTime();
                    if ((System.DateTime.UtcNow >= finishDeliveryTime)) {
                        CarData carData = CarDatabase.GetByGuid(savedCar.CarDataGuid);
                        CarUpgrades carUpgrades = Game.Get.CarUpgradesDatabase.GetUpgradesForModel(carData.ModelName);
                        this.UpgradeCar(savedCar, enumerator.Current.Key, carUpgrades.GetUpgradeStages(enumerator.Current.Key)[enumerator.Current.Value.Level], false);
                    }
                }
            }
            num = (num + 1);
        }
    }
    
    private void Update() {
        if ((System.DateTime.UtcNow >= this.m_nextUpdate)) {
            this.UpdatePendingUpgrades();
            // Steps from the previous target rather than from now, so after a 5-second stall the
            // check runs on roughly each of the next five frames until the target catches up.
            this.m_nextUpdate = this.m_nextUpdate.AddSeconds(1);
        }
    }
}
