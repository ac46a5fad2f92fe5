/*
 * Shows the rewards for reaching a level and writes most of them into the save as they are
 * displayed. RefreshContent fills the reward slots in a fixed order (cars, augments, resources,
 * loot crate, gold, cash, keys) and hides any slots left over. The loot crate is only shown there.
 * It is remembered and rolled when the popup closes, which then opens the loot crate reward popup
 * with the result.
 */
using UnityEngine;


public class LevelUpRewardPopup : ZalnoviaPopupBase<LevelUpRewardPopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        public Data() : base(LocalisationKeys.None, LocalisationKeys.None)
        {

        }
    }

    [SerializeField]
    private HutchText m_levelText;

    [SerializeField]
    private LevelUpRewardItem[] m_levelRewards;

    /// <summary>
    /// Set during refresh when the level has a crate. Cleared after Close rolls it, so a second
    /// Close doesn't roll again.
    /// </summary>
    private LootCrateData m_lootCrate;

    public override void RefreshContent(object payload)
    {
        base.RefreshContent(payload);

        int level = HutchSaveManager<Save>.Current.Level;
        // The label shows one more than the saved level, while the level data below is read at
        // level - 1. With a saved Level of 3, the label reads 4 and index 2 is used.
        m_levelText.text = (level + 1).ToString();

        LevelData levelData = HutchSingleton<Game>.Get.Levelling.GetLevelData(level - 1);

        // With no slots configured, nothing is shown and nothing is granted.
        if (m_levelRewards.Length > 0)
        {
            int activeRewardIndex = 0;

            for (int i = 0; i < levelData.m_cars.Length; ++i)
            {
                // Each grant sits inside its slot check. Once all slots are used, later rewards
                // are neither shown nor added to the save.
                if (levelData.m_cars[i].IsValid && activeRewardIndex < m_levelRewards.Length)
                {
                    CarData carData = CarDatabase.GetByGuid(levelData.m_cars[i]);
                    m_levelRewards[activeRewardIndex].gameObject.SetActive(true);
					m_levelRewards[activeRewardIndex].Init(carData.ModelName + "_Thumb", carData.DisplayName);
                    activeRewardIndex++;

                    // Save changed
                    Save.CarSaveData newCarSaveData = HutchSaveManager<Save>.Current.AddCar(carData);
                    if(newCarSaveData != null)
                    {
                        EventRouter.Global.RouteEvent(GameEventCode.Car_Added, newCarSaveData);
                    }
                }
            }

            for (int i = 0; i < levelData.m_augments.Length; ++i)
            {
                if (levelData.m_augments[i].IsValid && activeRewardIndex < m_levelRewards.Length)
                {
                    UpgradeAugmentsData augment = HutchSingleton<Game>.Get.CarUpgradesDatabase.GetAugment(levelData.m_augments[i]);
                    m_levelRewards[activeRewardIndex].gameObject.SetActive(true);
                    m_levelRewards[activeRewardIndex].Init(augment.Imagename, augment.Displayname);
                    activeRewardIndex++;

                    HutchSaveManager<Save>.Current.AddAugment(augment.CARUPGRADETYPE, augment.ID);
                }
            }

            for (int i = 0; i < levelData.m_resources.Length; ++i)
            {
                if (levelData.m_resources[i].m_id.IsValid && activeRewardIndex < m_levelRewards.Length)
                {
                    UpgradeResourcesData resource = HutchSingleton<Game>.Get.CarUpgradesDatabase.GetResource(levelData.m_resources[i].m_id);
                    m_levelRewards[activeRewardIndex].gameObject.SetActive(true);
                    m_levelRewards[activeRewardIndex].Init(resource.Imagename, string.Format("x{0} {1}", levelData.m_resources[i].m_amount, resource.Displayname));
                    activeRewardIndex++;

                    HutchSaveManager<Save>.Current.AddResource(resource.CARUPGRADETYPE, resource.ID, levelData.m_resources[i].m_amount);
                }
            }

            // The crate takes a slot but adds nothing to the save here; Close rolls it.
            if (levelData.m_lootCrateId.IsValid && activeRewardIndex < m_levelRewards.Length)
            {
				m_lootCrate = HutchSingleton<Game>.Get.LootCratesDatabase.GetLootCrateByGuid(levelData.m_lootCrateId);
                m_levelRewards[activeRewardIndex].gameObject.SetActive(true);
				m_levelRewards[activeRewardIndex].Init("chest_closed", m_lootCrate.m_displayName);
				activeRewardIndex++;
            }

            // Gold and cash amounts of zero take no slot.
            if (levelData.m_gold != 0)
            {
                if (activeRewardIndex < m_levelRewards.Length)
                {
                    m_levelRewards[activeRewardIndex].gameObject.SetActive(true);
                    m_levelRewards[activeRewardIndex].Init("rebel_racing_gold_1", levelData.m_gold.ToString());
                    activeRewardIndex++;

                    HutchSaveManager<Save>.Current.Gold += levelData.m_gold;
                }
            }

            if (levelData.m_cash != 0)
            {
                if (activeRewardIndex < m_levelRewards.Length)
                {
                    m_levelRewards[activeRewardIndex].gameObject.SetActive(true);
                    m_levelRewards[activeRewardIndex].Init("rebel_racing_cash_1", levelData.m_cash.ToString());
                    activeRewardIndex++;

                    HutchSaveManager<Save>.Current.Cash += levelData.m_cash;
                }
            }

            for (int i = 0; i < levelData.m_keys.Length; ++i)
            {
                if (levelData.m_keys[i] != 0 && activeRewardIndex < m_levelRewards.Length)
                {
                    // Key index i maps to the LootCrateType value at position i, and the image
                    // name ends in i + 1, so index 0 uses suffix 1. Zero entries are skipped.
                    LootCrateType lootCrateType = EnumUtils.GetValue<LootCrateType>(i);

                    m_levelRewards[activeRewardIndex].gameObject.SetActive(true);
                    m_levelRewards[activeRewardIndex].Init("rebel_racing_keys_" + (i + 1).ToString(), string.Format("x{0} {1}", levelData.m_keys[i], lootCrateType));
                    activeRewardIndex++;

                    HutchSaveManager<Save>.Current.CrateKeys[lootCrateType] += levelData.m_keys[i];
                }
            }

            // Slots after the last filled one are hidden so that rewards from an earlier refresh
            // don't linger.
            for (int i = activeRewardIndex; i < m_levelRewards.Length; ++i)
            {
                m_levelRewards[i].gameObject.SetActive(false);
            }
        }
    }

    public override void Close()
    {
        base.Close();

        if (m_lootCrate != null)
        {
            // Makes one roll and passes it as a single-element array, the form
            // LootCrateRewardPopup.Data takes.
            LootCrateReward[] rolls = new LootCrateReward[1];
            rolls[0] = m_lootCrate.Roll();

            LootCrateRewardPopup.Data data = new LootCrateRewardPopup.Data(rolls);
            EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.LootCrateRewardPopup, data });

            m_lootCrate = null;
        }
    }
}
