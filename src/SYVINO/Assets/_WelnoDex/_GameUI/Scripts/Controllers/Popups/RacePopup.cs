/*
 * Shows a race event in a popup that can use the store. The popup data carries a race event
 * payload, which RefreshContent passes to a race event element, and store availability changes,
 * purchase completions and store item updates are also forwarded to that element. On transition
 * in, an unfinished race tutorial step opens a tutorial overlay and turns the race button
 * highlight on; otherwise the highlight is turned off.
 */
using UnityEngine;

//------------------------------------------------------------------------
public class RacePopup : IAPPopupBase<RacePopup.Data>
{
    //------------------------------------------------------------------------
    public class Data : ZalnoviaPopupData
    {
        private RaceEventPayload m_raceEventPayload;

        // constructor
        public Data(RaceEventPayload raceEventPayload) : base(LocalisationKeys.None, LocalisationKeys.None) 
        {
            // The payload is kept as given, and the base receives no title or body localisation
            // keys.
            m_raceEventPayload = raceEventPayload;
        }

        public RaceEventPayload RaceEventPayload
        {
            get { return m_raceEventPayload; }
        }
    };

    //------------------------------------------------------------------------
    [SerializeField] private RaceEventElement m_raceEventElement;
    [SerializeField] private HutchImage m_raceButtonHightlight;

    // ========================================================================
    public RacePopup()
    {
    }

    //------------------------------------------------------------------------
    public override void RefreshContent(object parameter)
    {
        base.RefreshContent(parameter);

        if (m_popupData != null && m_raceEventElement != null)
        {
            m_raceEventElement.Refresh(m_popupData.RaceEventPayload);
        }
    }

    //------------------------------------------------------------------------
    public override void OnWillTransitionIn()
    {
        base.OnWillTransitionIn();

        // This path needs the tutorial manager to exist, because Get is called here without
        // checking Exists.
        if (!TutorialManager.Get.IsRaceStepCompleted())
        {
            OpenOverlay(OverlayNames.RacePopupTutorialOverlay, false);
            if(m_raceButtonHightlight != null)
                m_raceButtonHightlight.enabled = true;
        }
        else if (m_raceButtonHightlight != null)
        {
            m_raceButtonHightlight.enabled = false;
        }
    }

    //------------------------------------------------------------------------
    public override void OnHasTransitionedIn()
    {
        base.OnHasTransitionedIn();

        // The race-select tutorial analytics event fires once the transition in has finished,
        // whatever the tutorial state.
        Analytics.Tutorial.RaceSelect();
    }

    //------------------------------------------------------------------------
    protected override void OnStoreAvailableChanged()
    {
        if(m_raceEventElement != null)
        {
            // The element gets the new availability before the base handler runs.
            m_raceEventElement.OnStoreAvailableChanged(IsStoreAvailable());
        }

        base.OnStoreAvailableChanged();
    }

    //------------------------------------------------------------------------
    protected override void OnIAPPurchaseComplete(System.Enum enum_value, object parameter)
    {
        // Only a string parameter is forwarded to the element, and the base purchase handler is
        // not called here.
        if( parameter is string && m_raceEventElement != null )
        {
            m_raceEventElement.EntryCriteriaPurchaseComplete( parameter as string );
        }
    }

    //------------------------------------------------------------------------
    protected override void UpdateStoreItems()
    {
        if(m_raceEventElement != null)
        {
            m_raceEventElement.RefreshEntryCriteria();
        }
    }
}
