/*
 * Lists the augments that can go into one upgrade stage of the current car and hands the player's
 * choice back through callbacks. The caller builds Data with the upgrade type, the stage index,
 * the equipped augment's GUID and the apply and remove callbacks. RefreshContent reads the stage's
 * manufacturer and categories, gathers the matching saved augments, sorts them and fills the
 * scroll list. The AugmentApply and AugmentRemove events, subscribed on transition in, pass the
 * event's augment to the matching callback and then close the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AugmentsPopup : ZalnoviaPopupBase<AugmentsPopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        public Data(CarUpgradeType carUgradeType, int stage, GUID augment, System.Action<Save.CarAugmentSaveData> applyCallback, System.Action<Save.CarAugmentSaveData> removeCallback)
            : base(LocalisationKeys.CAR_UPGRADE_AUGMENTS, LocalisationKeys.None)
        {
            this.m_carUpgradeType = carUgradeType;
            this.m_stage = stage;
            this.m_currentAugment = augment;
            this.m_applyCallback = applyCallback;
            this.m_removeCallback = removeCallback;
        }

        public CarUpgradeType m_carUpgradeType;
        public int m_stage;
        public GUID m_currentAugment;
        public Action<Save.CarAugmentSaveData> m_applyCallback;
        public Action<Save.CarAugmentSaveData> m_removeCallback;
    }

    [SerializeField]
    private AugmentsScrollRect m_augmentsScroll;

    #region HutchScreenBase

    public override void RefreshContent(object payload)
    {
        base.RefreshContent(payload);

        if (this.m_popupData != null)
        {
            Save.CarSaveData currentCarSaveData = HutchSaveManager<Save>.Current.GetCurrentCar();
            CarData currentCarData = CarDatabase.GetByGuid(currentCarSaveData.CarDataGuid);
            CarUpgrades carUpgrades = HutchSingleton<Game>.Get.CarUpgradesDatabase.GetUpgradesForModel(currentCarData.ModelName);
            // m_stage indexes the stages returned for this upgrade type, so it must lie within
            // that list.
            CarUpgradeStage stage = carUpgrades.GetUpgradeStages(this.m_popupData.m_carUpgradeType)[this.m_popupData.m_stage];

            Manufacturer manufacturer = stage.AugmentManufacturer;
            int[] augmanetCategories = stage.AugmentCategories;

            List<Save.CarAugmentSaveData> possibleAugments = HutchSaveManager<Save>.Current.GetPossibleAugments(this.m_popupData.m_carUpgradeType, manufacturer, augmanetCategories);
            // Orders the candidates by augment category. List.Sort is not stable, so augments of
            // the same category may come out in any order.
            possibleAugments.Sort((Save.CarAugmentSaveData a1, Save.CarAugmentSaveData a2) =>
            {
                UpgradeAugmentsData au1 = HutchSingleton<Game>.Get.CarUpgradesDatabase.GetAugment(a1.ID);
                UpgradeAugmentsData au2 = HutchSingleton<Game>.Get.CarUpgradesDatabase.GetAugment(a2.ID);
                return au1.Category.CompareTo(au2.Category);
            });
            // The equipped augment is added only after sorting, so the category order does not
            // move it. The third UpdateValues flag is false in this branch and true when nothing
            // is equipped.
            if (this.m_popupData.m_currentAugment.IsValid)
            {
                Save.CarAugmentSaveData currentEqiped = HutchSaveManager<Save>.Current.GetAugment(this.m_popupData.m_carUpgradeType, this.m_popupData.m_currentAugment);
                possibleAugments.AddFirst(currentEqiped);
                this.m_augmentsScroll.UpdateValues(possibleAugments, false, false);
            }
            else
            {
                this.m_augmentsScroll.UpdateValues(possibleAugments, false, true);
            }
        }
    }

    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        this.SubscribeTo(GameUIEventCode.AugmentApply, this.OnApplyAugment);
        this.SubscribeTo(GameUIEventCode.AugmentRemove, this.OnRemoveAugment);
    }

    #endregion

    /// <summary>
    /// The parameter is cast with 'as', so anything that is not a CarAugmentSaveData reaches the
    /// callback as null. The callback runs before Close.
    /// </summary>
    private void OnApplyAugment(Enum enumType, object parameter)
    {
        Save.CarAugmentSaveData augment = parameter as Save.CarAugmentSaveData;
        this.m_popupData.m_applyCallback(augment);
        this.Close();
    }

    private void OnRemoveAugment(Enum enumType, object parameter)
    {
        Save.CarAugmentSaveData augment = parameter as Save.CarAugmentSaveData;
        this.m_popupData.m_removeCallback(augment);
        this.Close();
    }
}
