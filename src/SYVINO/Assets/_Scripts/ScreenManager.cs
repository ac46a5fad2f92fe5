/*
 * Runs the single screen manager instance. Create clones a prefab from Resources, and the clone's
 * Awake records itself as the instance, builds the palette and points text localisation at the
 * core localiser. Each screen announced through the ScreenCreated event is kept in a list, so
 * ToggleVisibility can switch the canvas alpha of every recorded screen between 0 and 1 at once.
 * The back button is refused while a tutorial manager exists and reports its tutorial incomplete;
 * otherwise the base class decides.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ScreenManager is a singleton that handles screen transitions.
/// The screen manager should be spawned from the first scene.
/// </summary>
public class ScreenManager : HutchScreenManager
{
    #region Exposed Members

    [SerializeField] private Palette m_palette;

    #endregion

    #region Members

    /// <remarks>
    ///  Instance of this class.
    /// </remarks>
	private static ScreenManager m_instance;
    private List<HutchScreenBase> m_screenList = new List<HutchScreenBase>();
    private bool m_visibility = true;

    #endregion

    #region Properties

    /// <remarks>
    ///  This creates an instance of this class.
    /// </remarks>
    public static void Create()
    {
        // Nothing happens when an instance is already registered, so repeated calls make no second
        // clone; the instance itself is set by the clone's Awake, not here.
        if(m_instance == null)
        {
            // The prefab must sit at a Resources path named ScreenManager; if the load gives
            // nothing, no clone is made and nothing is logged.
            GameObject prefab = Resources.Load("ScreenManager") as GameObject;
            if (prefab != null)
            {
                GameObject clone = Instantiate(prefab) as GameObject;
                if (clone != null)
                {
                    ScreenManager instance = clone.GetComponent<ScreenManager>();
                    if(instance != null)
                    {
                        // The clone is renamed only when it carries a ScreenManager component,
                        // which replaces the default name Unity gives instantiated objects.
                        clone.name = "ScreenManager";
                    }
                }
            }
        }
    }

    /// <remarks>
    ///  This returns an instance of this class.
    /// </remarks>
    public static ScreenManager Get
    {
        get
        {
            // Logs an error but still returns the null instance, so a caller unsure of start-up
            // order should test Exists first.
            if (m_instance == null)
            {
                Debug.LogError("ScreenManager:Awake has not been called!");
            }

            return m_instance;
        }
    }

    /// <remarks>
    ///  This indicates if the instance exists.
    /// </remarks>
    public static bool Exists
    {
        get { return m_instance != null; }
    }

    #endregion

    #region Functions
	
    //------------------------------------------------------------------------
    /// <summary>
    /// Handles pre-initialisation.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_instance = this;
        if (m_palette != null)
        {
            m_palette.Create();
        }

        // Registers the two private wrappers below, so text components resolve keys through the
        // core localiser with a null second argument.
        HutchText.SetLocalisationSystem(Localise, LocaliseKeyExists);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Subscribes to events.
    /// </summary>
    protected override void Subscribe()
    {
        base.Subscribe();
        SubscribeTo(WelnoDexEventCode.ScreenCreated, OnScreenCreated);
    }

    //------------------------------------------------------------------------
    protected override void DisplaySettings()
    {
    }

    //------------------------------------------------------------------------
    protected override bool IsBackButtonAllowed()
    {
        // While a tutorial manager exists and its tutorial is unfinished, the back button is
        // blocked outright; once it is finished, or with no tutorial manager, the base rule
        // applies.
        if(TutorialManager.Exists && !TutorialManager.Get.IsCompleted())
            return false;
        return base.IsBackButtonAllowed();
    }

    //------------------------------------------------------------------------
	/// <summary>
	/// Handles object destruction.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clearing the static reference makes Exists false and lets a later Create spawn a fresh
		// clone.
		m_instance = null;
	}

    //------------------------------------------------------------------------
    private void OnScreenCreated(System.Enum enumType, object parameter)
    {
        // Screens are appended in the order their events arrive, and this class never removes
        // entries from the list.
        HutchScreenBase screen = parameter as HutchScreenBase;

        m_screenList.Add(screen);
    }

    //------------------------------------------------------------------------
    private string Localise(string key)
    {
        return HutchCore.Localise(key, null);
    }

    //------------------------------------------------------------------------
    private bool LocaliseKeyExists(string key)
    {
        return HutchCore.LocaliseKeyExists(key, null);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// This sets the screen manager's parent.
    /// </summary>
    public void SetParent(Transform parent)
    {
        transform.parent = parent;
    }

    //------------------------------------------------------------------------
    public void ToggleVisibility()
    {
        // The flag starts true, so the first call hides: false gives alpha 0.0, and the next call
        // restores 1.0 on every recorded screen.
        m_visibility = !m_visibility;

        foreach (HutchScreenBase screen in m_screenList)
        {
            CanvasGroup group = screen.CanvasGroup;
            // Screens without a CanvasGroup are left as they are.
            if (group != null)
            {
                group.alpha = !m_visibility ? 0.0f : 1.0f;
            }
        }
    }

    #endregion
}
