/*
 * Shows one augment slot of a car upgrade. OnIndexChanged maps a flat slot index onto a stage and
 * a slot within that stage, and UpdateValues then shows the slot as hidden, locked, empty or
 * filled. Init supplies the augment database, and UpdateValues(type, level) supplies the save
 * data, before any index is applied. The slot button opens the augments popup with ApplyAugment
 * and RemoveAugment as callbacks, which change the save's currency and slot contents and then
 * redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pixelplacement;
using UnityEngine;
using UnityEngine.UI;

public class SlotItem : MonoBehaviour
{
    [SerializeField] Sprite m_unlockedSprite;
    [SerializeField] Sprite m_lockedSprite;
    [SerializeField] HutchButton m_button;
    [SerializeField] HutchText m_text;

    private HutchImage m_image;

    private CarUpgradeType m_carUpgradeType;
    private Save.CarUpgradeLevelSaveData m_upgradeLevel;
    private int m_slot;
    /// <summary>
    /// -1 means the current index falls past every slot of every stage, so the slot is hidden.
    /// </summary>
    private int m_stage = -1;
    private CarUpgradesDatabase m_carUpgradesDatabase;

    void Awake()
    {
        m_image = GetComponent<HutchImage>();
    }

    public void Init(CarUpgradesDatabase carUpgradesDatabase)
    {
        m_carUpgradesDatabase = carUpgradesDatabase;
    }

    public void UpdateValues(CarUpgradeType carUpgradeType, Save.CarUpgradeLevelSaveData upgradeLevel)
    {
        m_carUpgradeType = carUpgradeType;
        m_upgradeLevel = upgradeLevel; 
    }

    public void OnIndexChanged(int index)
    {
        if(m_upgradeLevel != null)
        {
            m_stage = -1;

            // Walks the stages, subtracting each stage's slot count until the index fits. With
            // stage sizes 2, 0, 3, index 3 skips stage 0 (3-2=1), skips empty stage 1, and lands
            // in stage 2, slot 1.
            for(int i = 0; m_stage == -1 && i < m_upgradeLevel.AugmentSlots.Count; i++)
            {
                List<GUID> curStageSlots = m_upgradeLevel.AugmentSlots[i];
                if(curStageSlots.Count == 0)
                {
                    continue;
                }

                if(index >= curStageSlots.Count)
                {
                    index -= curStageSlots.Count;
                }
                else
                {
                    m_stage = i;
                    m_slot = index;
                }
            }

            UpdateValues();
        }
    }

    public void UpdateValues()
    {
        if(m_stage != -1 && m_upgradeLevel != null)
        {
            m_image.enabled = true;
            // Stages below the upgrade level are unlocked; at or above it the slot shows the
            // locked sprite with no button.
            if(m_stage < m_upgradeLevel.Level) 
            {
                m_button.gameObject.SetActive(true);
                if(m_upgradeLevel.AugmentSlots[m_stage][m_slot].IsValid)
                {
                    m_text.enabled = true;
                    m_text.text = m_carUpgradesDatabase.GetAugment(m_upgradeLevel.AugmentSlots[m_stage][m_slot]).Displayname;
                    // Coroutines can't start on an inactive object, so the image load is skipped
                    // in that case and the previous sprite stays.
                    if(gameObject.activeInHierarchy)
                    {
                        StartCoroutine(LoadImage(m_carUpgradeType, m_carUpgradesDatabase.GetAugment(m_upgradeLevel.AugmentSlots[m_stage][m_slot]).Imagename));
                    }
                }
                else
                {
                    m_text.enabled = false;
                    m_image.sprite = m_unlockedSprite;
                }
            }
            else
            {
                m_image.sprite = m_lockedSprite;
                m_text.enabled = false;
                m_button.gameObject.SetActive(false);
            }
        }
        else
        {
            m_image.enabled = false;
            m_text.enabled = false;
            m_button.gameObject.SetActive(false);
        }
    }

    public void ApplyAugment(Save.CarAugmentSaveData augment)
    {
        // Costs the augment's cash install price. The popup supplies the augment, and the stage
        // and slot come from the last OnIndexChanged.
        HutchSaveManager<Save>.Current.Cash -= m_carUpgradesDatabase.GetAugment(augment.ID).Cashinstallprice;
        m_upgradeLevel.AugmentSlots[m_stage][m_slot] = augment.ID;
        augment.InUse = true;
        augment.CarIndex = HutchSaveManager<Save>.Current.CurrentCarIndex;
        augment.Stage = m_stage;
        augment.Slot = m_slot;
        UpdateValues();
    }
    public void RemoveAugment(Save.CarAugmentSaveData augment)
    {
        // Removal is charged in gold, at the augment's uninstall price.
        HutchSaveManager<Save>.Current.Gold -= m_carUpgradesDatabase.GetAugment(augment.ID).Golduninstallprice;
        m_upgradeLevel.AugmentSlots[m_stage][m_slot] = new GUID(String.Empty);
        augment.InUse = false;
        UpdateValues();
    }

    public void OpenSlotButtonAction()
    {
        AugmentsPopup.Data data = new AugmentsPopup.Data(m_carUpgradeType, m_stage, m_upgradeLevel.AugmentSlots[m_stage][m_slot], ApplyAugment, RemoveAugment);
        EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, PopupNames.AugmentsPopup, data);

    }
    
    private IEnumerator<YieldInstruction> LoadImage(CarUpgradeType type, string imagePath)
    {
        CarUpgradeType initialType = type;
        ResourceRequest request = Resources.LoadAsync<Sprite>(imagePath);
        yield return request;
        // Drops the loaded sprite if the slot switched to another upgrade type while loading, so a
        // late load can't overwrite newer content.
        if(initialType == m_carUpgradeType)
        {
            m_image.sprite = request.asset as Sprite;
        }
    }
}
