/*
 * Runs a tabbed shop screen that owns one instance of each shop subscreen and shows the one that
 * matches the selected tab. Awake creates every subscreen hidden under one panel and links the
 * non-tier tabs to theirs, while the five car tier tabs share one car tier subscreen that is told
 * which tier to show. OnTabSelected tracks the active tab and subscreen and sends transition
 * callbacks to the subscreen being left and the one being entered. That same active subscreen gets
 * per-frame updates and the screen's own transitions. A blocker panel can cover the shop and hide
 * itself one second after a dismissal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : HutchScreenBase
{
    [SerializeField] private RectTransform m_subscreen_panel = null;

    [SerializeField] private ShopOffersSubscreen m_offers_subscreen_prefab = null;
    [SerializeField] private ShopCarTierSubscreen m_car_tier_subscreen_prefab = null;
    [SerializeField] private ShopGoldSubscreen m_gold_subscreen_prefab = null;
    [SerializeField] private ShopCashSubscreen m_cash_subscreen_prefab = null;
    [SerializeField] private ShopKeysSubscreen m_keys_subscreen_prefab = null; 
    [SerializeField] private ShopLootCratesSubscreen m_loot_boxes_subscreen_prefab = null;

    [SerializeField] private ToggleGroup m_tab_toggle_group = null;
    [SerializeField] private HutchTab m_offers_subscreen_tab = null;
    [SerializeField] private HutchTab m_car_tier1_subscreen_tab = null;
    [SerializeField] private HutchTab m_car_tier2_subscreen_tab = null;
    [SerializeField] private HutchTab m_car_tier3_subscreen_tab = null;
    [SerializeField] private HutchTab m_car_tier4_subscreen_tab = null;
    [SerializeField] private HutchTab m_car_tier5_subscreen_tab = null;
    [SerializeField] private HutchTab m_gold_subscreen_tab = null;
    [SerializeField] private HutchTab m_cash_subscreen_tab = null;
    [SerializeField] private HutchTab m_keys_subscreen_tab = null;
    [SerializeField] private HutchTab m_loot_boxes_subscreen_tab = null;

    [SerializeField] private RectTransform m_blocker_panel = null;
    [SerializeField] private HutchText m_blocker_panel_text = null;

    [SerializeField] private RectTransform m_camera_area_anchor = null;

    private ShopOffersSubscreen m_offers_subscreen = null;
    private ShopCarTierSubscreen m_car_tier_subscreen = null;
    private ShopGoldSubscreen m_gold_subscreen = null;
    private ShopCashSubscreen m_cash_subscreen = null;
    private ShopKeysSubscreen m_keys_subscreen = null;
    private ShopLootCratesSubscreen m_loot_boxes_subscreen = null;

    private ScreenTouchExtents m_touch_extents = null;

    /// <summary>
    /// Seconds left before the blocker hides itself. A value at or below zero means no dismissal is
    /// pending, so it starts at -1 and only DismissScreenBlocker makes it positive.
    /// </summary>
    private float m_blocker_panel_dimiss_timer = -1.0f;

    /// <summary>
    /// Tier tabs in order, so a tab's list index plus one is the tier number handed to the car tier
    /// subscreen.
    /// </summary>
    private List<HutchTab> m_tier_tabs = null;
    private HutchTab m_active_tab = null;
    private ShopSubscreenBase m_active_subscreen = null;

    protected override void Awake()
    {
        base.Awake();
       
        m_tier_tabs = new List<HutchTab>();
        m_tier_tabs.Add(m_car_tier1_subscreen_tab);
        m_tier_tabs.Add(m_car_tier2_subscreen_tab);
        m_tier_tabs.Add(m_car_tier3_subscreen_tab);
        m_tier_tabs.Add(m_car_tier4_subscreen_tab);
        m_tier_tabs.Add(m_car_tier5_subscreen_tab);

        // Each subscreen is created once under the subscreen panel and reused for the lifetime of
        // this screen.
        m_offers_subscreen = Instantiate(m_offers_subscreen_prefab, m_subscreen_panel);
        m_car_tier_subscreen = Instantiate(m_car_tier_subscreen_prefab, m_subscreen_panel);
        m_gold_subscreen = Instantiate(m_gold_subscreen_prefab, m_subscreen_panel);
        m_cash_subscreen = Instantiate(m_cash_subscreen_prefab, m_subscreen_panel);
        m_keys_subscreen = Instantiate(m_keys_subscreen_prefab, m_subscreen_panel);
        m_loot_boxes_subscreen = Instantiate(m_loot_boxes_subscreen_prefab, m_subscreen_panel);

        // All start hidden, so nothing shows until a tab is selected.
        m_offers_subscreen.gameObject.SetActive(false);
        m_car_tier_subscreen.gameObject.SetActive(false);
        m_gold_subscreen.gameObject.SetActive(false);
        m_cash_subscreen.gameObject.SetActive(false);
        m_keys_subscreen.gameObject.SetActive(false);
        m_loot_boxes_subscreen.gameObject.SetActive(false);

        // Only these three subscreens get a reference back to this screen.
        m_gold_subscreen.SetShopScreen(this);
        m_cash_subscreen.SetShopScreen(this);
        m_keys_subscreen.SetShopScreen(this);

        // The tier tabs get no panel here because all five share the car tier subscreen, which
        // OnTabSelected shows and hides itself.
        m_offers_subscreen_tab.m_panel = m_offers_subscreen.gameObject;
        m_gold_subscreen_tab.m_panel = m_gold_subscreen.gameObject;
        m_cash_subscreen_tab.m_panel = m_cash_subscreen.gameObject;
        m_keys_subscreen_tab.m_panel = m_keys_subscreen.gameObject;
        m_loot_boxes_subscreen_tab.m_panel = m_loot_boxes_subscreen.gameObject;
    }

    private void Update()
    {
        // Counts down only while the blocker is visible. A one-second timer at 60 frames per
        // second hides it after about 60 frames, and the timer then stays at or below zero until
        // the next dismissal.
        if(m_blocker_panel.gameObject.activeSelf && m_blocker_panel_dimiss_timer > 0.0f)
        {
            m_blocker_panel_dimiss_timer -= Time.deltaTime;
            if(m_blocker_panel_dimiss_timer <= 0.0f)
            {
                m_blocker_panel.gameObject.SetActive(false);
            }
        } 

        // Uses Unity's object truth test, so a destroyed subscreen counts as absent.
        if(m_active_subscreen)
        {
            m_active_subscreen.SubscreenUpdate();
        }
    }

    public override void RefreshContent(object payload)
    {
        base.RefreshContent(payload);
        
        // The touch extents need the hub camera, so they are built on the first refresh where a
        // hub exists and kept afterwards. Until then UpdateTouchExtents does nothing.
        if(Hub.Exists && m_touch_extents == null)
        {
            m_touch_extents = new ScreenTouchExtents(Hub.Get.HubCamera, m_camera_area_anchor);
        }

        // Every subscreen gets the payload, hidden or not, so a tab switched to later already has
        // refreshed content.
        m_offers_subscreen.SubscreenRefreshContent(payload);
        m_car_tier_subscreen.SubscreenRefreshContent(payload);
        m_gold_subscreen.SubscreenRefreshContent(payload);
        m_cash_subscreen.SubscreenRefreshContent(payload);
        m_keys_subscreen.SubscreenRefreshContent(payload);
        m_loot_boxes_subscreen.SubscreenRefreshContent(payload);

        m_offers_subscreen_tab.isOn = true;
    }

    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        m_blocker_panel.gameObject.SetActive(false);

        if (m_active_subscreen)
        {
            m_active_subscreen.SubscreenOnWillTransitionIn();
        }

        UpdateTouchExtents(applying_extents: true);
    }

    public override void OnWillTransitionOut()
    {
        base.OnWillTransitionOut();

        m_blocker_panel.gameObject.SetActive(false);

        if (m_active_subscreen)
        {
            m_active_subscreen.SubscreenOnWillTransitionOut();
        }

        UpdateTouchExtents(applying_extents: false);
    }

    /// <summary>
    /// Switches subscreens only when the tab that is on differs from the last tab handled, so
    /// repeated toggle events for the same tab are ignored.
    /// </summary>
    public void OnTabSelected()
    {
        HutchTab new_active_tab = null;
        // Takes the first toggle that reports being on. The cast gives null for a toggle in the
        // group that is not a HutchTab.
        foreach (Toggle toggle in m_tab_toggle_group.ActiveToggles())
        {
            if (toggle.isOn)
            {
                new_active_tab = toggle as HutchTab;
                break;
            }
        }

        if (new_active_tab != m_active_tab)
        {
            // Are we switching to or from a car tier subscreen? Handle the swap gracefully
            int new_tier_idx = m_tier_tabs.FindIndex(tab => new_active_tab == tab);
            int old_tier_idx = m_tier_tabs.FindIndex(tab => m_active_tab == tab);
            // An index of -1 means the tab is not a tier tab. The null previous tab on the first
            // call also gives -1.
            bool showing_car_tier = new_tier_idx != -1;
            bool was_showing_car_tier = old_tier_idx != -1;
            // The car tier subscreen is shown or hidden only when crossing between tier and
            // non-tier tabs. Moving from tier 1 to tier 3 leaves it visible, and only its tier
            // changes below.
            if(showing_car_tier != was_showing_car_tier)
            {
                m_car_tier_subscreen.gameObject.SetActive(showing_car_tier);
            }

            ShopSubscreenBase new_active_subscreen = null;
            if (showing_car_tier)
            {
                new_active_subscreen = m_car_tier_subscreen;
            }
            else
            {
                // Non-tier tabs find their subscreen through the panel assigned in Awake.
                new_active_subscreen = new_active_tab.m_panel.GetComponent<ShopSubscreenBase>();
            }           

            // Switching between two tier tabs keeps the same subscreen, so no transition callbacks
            // are sent and the touch extents are left alone.
            if (new_active_subscreen != m_active_subscreen)
            {
                if (m_active_subscreen)
                {
                    m_active_subscreen.SubscreenOnWillTransitionOut();
                }

                m_active_subscreen = new_active_subscreen;

                if (m_active_subscreen)
                {
                    m_active_subscreen.SubscreenOnWillTransitionIn();
                }

                // Runs after the new subscreen is in place, because the check inside depends on
                // whether that subscreen applies its own extents.
                UpdateTouchExtents(applying_extents: true);
            }

            if (showing_car_tier)
            {
                // For example, the third tier tab has index 2 and sets tier 3.
                m_car_tier_subscreen.SetTier(new_tier_idx + 1);
            }

            m_active_tab = new_active_tab;
        }
    }

    public void ShowScreenBlocker()
    {
        // Shows the blocker with a fixed waiting message. It stays up until one of the dismiss
        // methods runs.
        m_blocker_panel.gameObject.SetActive(true);
        m_blocker_panel_text.text = "WAITING FOR STORE";
    }

    public void DismissScreenBlocker(string text)
    {
        // Puts the final message on the still-visible blocker and lets Update hide it one second
        // later.
        m_blocker_panel_text.text = text;
        m_blocker_panel_dimiss_timer = 1.0f; // Dismisser timer is read in update
    }

    public void DismissScreenBlockerImmediate()
    {
        m_blocker_panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies or removes the camera touch extents. It does nothing before they exist, and nothing
    /// while the active subscreen reports that it applies its own.
    /// </summary>
    private void UpdateTouchExtents(bool applying_extents)
    {
        if (m_touch_extents != null)
        {
            if (m_active_subscreen == null || !m_active_subscreen.IsApplyingTouchExtents())
            {
                if(applying_extents)
                {
                    m_touch_extents.Apply();
                }
                else
                {
                    m_touch_extents.Remove();
                }
            }
        }
    }
}
