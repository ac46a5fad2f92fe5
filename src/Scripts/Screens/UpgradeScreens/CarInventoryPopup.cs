/*
 * Hosts several subscreens behind toggles and shows one of them at a time. Each SubscreenToggle
 * pairs a toggle with a subscreen and its SubscreenName. RefreshContent hands the popup's payload
 * to every entry, turns on the entry matching Data.DefaultSubscreen and turns the rest off. Only
 * then does it attach toggle listeners, which OnHasTransitionedOut removes again; after that,
 * toggle changes drive OnToggleChanged directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CarInventoryPopup : ZalnoviaPopupBase<CarInventoryPopup.Data>
{
    public enum SubscreenName
    {
        /// <summary>
        /// With None as the default, no entry matches, so every subscreen is switched off.
        /// </summary>
        None = -1,

        CarSubscreen = 0,
        AugmentSubscreen = 1,
        ResourceSubscreen = 2,
    }

    public class Data : ZalnoviaPopupData
    {
        public Data(CarInventoryPopup.SubscreenName defaultSubscreen = SubscreenName.CarSubscreen)
            : base(LocalisationKeys.None, LocalisationKeys.None)
        {
            this.m_defaultSubscreen = defaultSubscreen;
        }

        public CarInventoryPopup.SubscreenName DefaultSubscreen => this.m_defaultSubscreen;

        private CarInventoryPopup.SubscreenName m_defaultSubscreen;
    }

    [Serializable]
    public class SubscreenToggle
    {
        /// <summary>
        /// Order matters. A subscreen is activated before it refreshes with the stored payload and
        /// gets its transition-in call. On the way out, it gets its transition-out call before it
        /// is deactivated.
        /// </summary>
        public void OnToggleChanged(bool isOn)
        {
            if (isOn)
            {
                if (this.m_subscreen != null)
                {
                    this.m_subscreen.gameObject.SetActive(true);
                    this.m_subscreen.SubscreenRefreshContent(this.m_refreshContentParameter);
                    this.m_subscreen.SubscreenOnWillTransitionIn();
                }
            }
            else
            {
                if (this.m_subscreen != null)
                {
                    this.m_subscreen.SubscreenOnWillTransitionOut();
                    this.m_subscreen.gameObject.SetActive(false);
                }
            }
        }

        public HutchToggle Toggle => this.m_toggle;

        public CarInventoryPopupSubscreenBase Subscreen => this.m_subscreen;

        public SubscreenName SubscreenName => this.m_subscreenName;

        /// <summary>
        /// Write-only. It holds the raw payload given to the popup's RefreshContent, so a later
        /// toggle switch can refresh the subscreen with it. NonSerialized keeps it out of Unity
        /// serialization.
        /// </summary>
        public object RefreshContentParameter { set { this.m_refreshContentParameter = value; } }

        [SerializeField]
        private HutchToggle m_toggle;

        [SerializeField]
        private CarInventoryPopupSubscreenBase m_subscreen;

        [SerializeField]
        private SubscreenName m_subscreenName;

        [NonSerialized]
        private object m_refreshContentParameter;
    }

    [SerializeField]
    private SubscreenToggle[] m_subscreenToggles;

    #region HutchScreenBase

    public override void RefreshContent(object parameter)
    {
        base.RefreshContent(parameter);

        if (this.m_popupData != null)
        {
            int numToggles = this.m_subscreenToggles.Length;
            for (int i = 0; i < numToggles; ++i)
            {
                SubscreenToggle subscreenToggle = this.m_subscreenToggles[i];
                if (subscreenToggle.Subscreen != null)
                {
                    subscreenToggle.RefreshContentParameter = parameter;
                    // The default subscreen is shown by calling OnToggleChanged directly, and its
                    // toggle's isOn is set afterwards. While listeners are detached, as they are
                    // after a transition out until the end of this method, that assignment does
                    // not run OnToggleChanged a second time.
                    if (subscreenToggle.SubscreenName == this.m_popupData.DefaultSubscreen)
                    {
                        subscreenToggle.OnToggleChanged(true);
                        if (subscreenToggle.Toggle != null)
                        {
                            subscreenToggle.Toggle.isOn = true;
                        }
                    }
                    else
                    {
                        subscreenToggle.OnToggleChanged(false);
                    }
                }
            }

            // Each call adds one listener per toggle, so RefreshContent and OnHasTransitionedOut
            // need to alternate to keep the same handler from being attached twice.
            this.SetToggleListeners(true);
        }
    }

    public override void OnWillTransitionOut()
    {
        base.OnWillTransitionOut();

        // Every subscreen gets a transition-out call here, whether or not it is the one showing.
        int numToggles = this.m_subscreenToggles.Length;
        for (int i = 0; i < numToggles; ++i)
        {
            SubscreenToggle subscreenToggle = this.m_subscreenToggles[i];
            if (subscreenToggle.Subscreen != null)
            {
                subscreenToggle.Subscreen.SubscreenOnWillTransitionOut();
            }
        }
    }

    public override void OnHasTransitionedOut()
    {
        base.OnHasTransitionedOut();

        this.SetToggleListeners(false);
    }

    #endregion

    private void SetToggleListeners(bool isOn)
    {
        int numToggles = this.m_subscreenToggles.Length;
        for (int i = 0; i < numToggles; ++i)
        {
            SubscreenToggle subscreenToggle = this.m_subscreenToggles[i];
            if (subscreenToggle.Toggle != null)
            {
                if (isOn)
                {
                    subscreenToggle.Toggle.onValueChanged.AddListener(subscreenToggle.OnToggleChanged);
                }
                else
                {
                    subscreenToggle.Toggle.onValueChanged.RemoveListener(subscreenToggle.OnToggleChanged);
                }
            }
        }
    }
}
