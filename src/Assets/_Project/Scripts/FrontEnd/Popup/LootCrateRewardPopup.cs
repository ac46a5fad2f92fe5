/*
 * Shows rolled loot crate rewards in a panel and closes when that panel raises its OnClose event.
 */
using UnityEngine;


public class LootCrateRewardPopup : ZalnoviaPopupBase<LootCrateRewardPopup.Data>
{
    public class Data : ZalnoviaPopupData
    {
        public LootCrateReward[] m_rewards;

        public Data(LootCrateReward[] rewards) : base(null, null)
        {
            m_rewards = rewards;
        }
    }

    [SerializeField]
    private LootCrateRewardPanel m_rewardPanel;

    public override void RefreshContent(object payload)
    {
        base.RefreshContent(payload);

        if (m_popupData != null)
        {
            // Passes the whole array; LevelUpRewardPopup sends a single roll.
            m_rewardPanel.Init(m_popupData.m_rewards);
        }
    }

    void OnEnable()
    {
        m_rewardPanel.OnClose += Close;
    }
}
