using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Race event element.
/// </summary>
public class RaceEventElement : MonoBehaviour
{
    //---------------------------------------------------------------------------------------------

    // Enums

    /// <summary>
    /// The clicked event to raise.
    /// </summary>
    public enum ClickedEvent
    {
        /// <summary>
        /// Routes the payload as a selection and does not start anything.
        /// </summary>
        RaceSelected,
        /// <summary>
        /// Runs the checks in TryRaceStart before routing a race start.
        /// </summary>
        RaceStarted
    }

    //---------------------------------------------------------------------------------------------

    // Protected Serialised Fields

    /// <summary>
    /// The clicked event to raise.
    /// </summary>
    [SerializeField]
    protected ClickedEvent m_clickedEvent = default(ClickedEvent);

    /// <summary>
    /// The name.
    /// </summary>
    [SerializeField]
    protected HutchText m_name = default(HutchText);

    /// <summary>
    /// The name background.
    /// </summary>
    [SerializeField]
    protected HutchImage m_nameBG = default(HutchImage);

    /// <summary>
    /// Whether to use the short name or not (e.g. "2" instead of "Ladder 2").
    /// </summary>
    [SerializeField]
    protected bool m_useShortName = false;

    /// <summary>
    /// The info label.
    /// </summary>
    [SerializeField]
    protected HutchText m_infoLabel = default(HutchText);

    /// <summary>
    /// The boss quote label.
    /// </summary>
    [SerializeField]
    protected HutchText m_bossQuoteLabel = default(HutchText);

    /// <summary>
    /// The race type image (e.g. boss image or race type image depending on race type).
    /// </summary>
    [SerializeField]
    protected HutchImage m_raceTypeImage = default(HutchImage);

    /// <summary>
    /// Whether to load the race type image as a boss into today thumbnail or as the normal race type image.
    /// </summary>
    [SerializeField]
    protected bool m_raceTypeThumbnailImage = true;

    /// <summary>
    /// The race type sprites.
    /// </summary>
    [SerializeField]
    protected Sprite[] m_raceTypeSprites = null;

    /// <summary>
    /// The tier image.
    /// </summary>
    [SerializeField]
    protected HutchImage m_tierImage = default(HutchImage);

    /// <summary>
    /// The tier edge image.
    /// </summary>
    [SerializeField]
    protected HutchImage m_tierEdgeImage = default(HutchImage);

    /// <summary>
    /// Determines if the tier edge image should be coloured.
    /// </summary>
    [SerializeField]
    protected bool m_colourTierEdgeImage = false;

    /// <summary>
    /// The tier sprites.
    /// </summary>
    [SerializeField]
    protected Sprite[] m_tierSprites = null;

    /// <summary>
    /// The tick image.
    /// </summary>
    [SerializeField]
    protected HutchImage m_tickImage = default(HutchImage);

    /// <summary>
    /// The padlock image.
    /// </summary>
    [SerializeField]
    protected HutchImage m_padlockImage = default(HutchImage);
    
    /// <summary>
    /// The difficult image.
    /// </summary>
    [SerializeField]
    protected HutchImage m_difficultyImage = default(HutchImage);

    /// <summary>
    /// The difficult sprites.
    /// </summary>
    [SerializeField]
    protected Sprite[] m_difficultySprites = null;

    /// <summary>
    /// The difficult image background.
    /// </summary>
    [SerializeField]
    protected HutchImage m_difficultyImageBG = default(HutchImage);

    /// <summary>
    /// The difficult image root.
    /// </summary>
    [SerializeField]
    protected GameObject m_difficultyImageRoot = default(GameObject);

    /// <summary>
    /// The difficulty label.
    /// </summary>
    [SerializeField]
    protected HutchText m_difficultyLabel = default(HutchText);

    /// <summary>
    /// The difficult label background.
    /// </summary>
    [SerializeField]
    protected HutchImage m_difficultyLabelBG = default(HutchImage);

    /// <summary>
    /// Whether to colour the difficulty label or not.
    /// </summary>
    [SerializeField]
    protected bool m_colourDifficultyLabel = false;

    /// <summary>
    /// Whether to colour the difficulty label background or not.
    /// </summary>
    [SerializeField]
    protected bool m_colourDifficultyLabelBG = false;

    /// <summary>
    /// The difficult label root.
    /// </summary>
    [SerializeField]
    protected GameObject m_difficultyLabelRoot = default(GameObject);

    /// <summary>
    /// The super boost race image.
    /// </summary>
    [SerializeField]
    protected HutchImage m_superBoostRaceImage = default(HutchImage);

    /// <summary>
    /// The highlight image.
    /// </summary>
    [SerializeField]
    protected HutchImage m_highlight = default(HutchImage);

    /// <summary>
    /// The race event prizes element.
    /// </summary>
    [SerializeField]
    protected RaceEventPrizesElement m_raceEventPrizesElement = default(RaceEventPrizesElement);

    /// <summary>
    /// Whether to hide the race event prizes if the event is currently locked.
    /// </summary>
    [SerializeField]
    protected bool m_hideRaceEventPrizesIfLocked = false;

    /// <summary>
    /// The entry criteria element.
    /// </summary>
    [SerializeField]
    protected EntryCriteriaElement m_raceEventEntryCriteriaElement = default(EntryCriteriaElement);
   
    //---------------------------------------------------------------------------------------------

    // Protected Constants

    /// <summary>
    /// The localisation keys for the difficult types.
    /// </summary>
    protected readonly string[] kDifficultyLocalisationKeys = new string[] { "DIFFICULTY_EASY", "DIFFICULTY_MEDIUM", "DIFFICULTY_HARD" };

    /// <summary>
    /// The palette keys for the difficult types.
    /// </summary>
    protected readonly Palette.Key[] kDifficultyPaletteKeys = new Palette.Key[] { Palette.Key.Easy, Palette.Key.Medium, Palette.Key.Hard };
    
    /// <summary>
    /// Locked colour.
    /// </summary>
    protected readonly Color kLockedColour = new Color32(138, 138, 138, 255);
    
    //---------------------------------------------------------------------------------------------

    // Protected Fields

    /// <summary>
    /// The pending boss image path.
    /// </summary>
    protected string m_pendingBossImagePath = string.Empty;
    
    /// <summary>
    /// The race event payload.
    /// </summary>
    protected RaceEventPayload m_raceEventPayload = null;

    /// <summary>
    /// The localisation key for the locked text.
    /// </summary>
    protected string m_lockedLocalisationKey = LocalisationKeys.RACE_LOCKED.ToString();

    /// <summary>
    /// The info string.
    /// </summary>
    protected string m_infoString = string.Empty;

    /// <summary>
    /// Whether the race is locked.
    /// </summary>
    protected bool m_isLocked = false;
    
    /// <summary>
    /// Whether the race is completed.
    /// </summary>
    protected bool m_isCompleted = false;

    /// <summary>
    /// Whether the store is currently available or not.
    /// </summary>
    protected bool m_isStoreAvailable = false;

    /// <summary>
    /// The name background colour.
    /// </summary>
    protected Color m_nameBGColour = Color.white;

    /// <summary>
    /// The difficult colour.
    /// </summary>
    protected Color m_difficultyLabelColour = Color.white;
   
    /// <summary>
    /// The difficult label background colour.
    /// </summary>
    protected Color m_difficultyLabelBGColour = Color.white;

    /// <summary>
    /// The last update time.
    /// </summary>
    protected float m_lastUpdateTime = 0.0f;

    //---------------------------------------------------------------------------------------------

    // Public Properties

    /// <summary>
    /// Gets a value indicating whether this <see cref="RaceEventElement"/> is locked.
    /// </summary>
    public bool IsLocked { get { return m_isLocked; } }

    /// <summary>
    /// Gets a value indicating whether this <see cref="RaceEventElement"/> is completed.
    /// </summary>
    public bool IsCompleted { get { return m_isCompleted; } }

    /// <summary>
    /// Gets the race event payload.
    /// </summary>
    public RaceEventPayload RaceEventPayload { get { return m_raceEventPayload; } }

    //---------------------------------------------------------------------------------------------

    // MonoBehaviour Methods

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected virtual void Awake()
    {
        // Initialise any stored values
        if (m_nameBG != null)
        {
            // Inspector colours are captured here so that RefreshElements can restore them after a
            // locked tint or a difficulty colour. If Refresh runs before Awake, for example on an
            // object that has never been active, the stored colours are still white.
            m_nameBGColour = m_nameBG.color;
        }

        if (m_difficultyLabel != null)
        {
            // Restored whenever difficulty colouring is off or the index has no palette key.
            m_difficultyLabelColour = m_difficultyLabel.color;
        }

        if (m_difficultyLabelBG != null)
        {
            // Restored whenever background colouring is off or the index has no palette key.
            m_difficultyLabelBGColour = m_difficultyLabelBG.color;
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected virtual void Update()
    {
        // If we have a valid race event payload
        if (m_raceEventPayload != null && m_isLocked == true && m_isCompleted == false)
        {
            // Get the race event type
            RaceEventType raceEventType = m_raceEventPayload.RaceEventType;

            // Check whether the race event is a type requiring timing out
            switch (raceEventType)
            {
                // Only these types can unlock by time passing, so only they are re-evaluated here.
                // Boss and ladder state changes only through Refresh.
                case RaceEventType.Daily:
                case RaceEventType.EasyMoney:
                // Polling stops once the event is unlocked or completed. It starts again only
                // after a Refresh leaves the event locked.
                case RaceEventType.DoublePayout:
                    {
                        // Check whether we need to update
                        if (m_lastUpdateTime == 0.0f || UnityEngine.Time.unscaledTime >= (m_lastUpdateTime + 1.0f))
                        {
                            // Redermine the state
                            DetermineState();

                            // Refresh any elements we need to
                            RefreshElements();

                            // Store the last time we updated
                            m_lastUpdateTime = UnityEngine.Time.unscaledTime;
                        }
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }
    }

    //---------------------------------------------------------------------------------------------

    // Protected Methods

    /// <summary>
    /// Determines the state.
    /// </summary>
    protected virtual void DetermineState()
    {
        // Reset out stored values
        m_infoString = string.Empty;
        // Resetting to unlocked and not completed is what leaves a playable event in that state.
        // The timed, daily and current ladder cases only set these flags when the event is blocked
        // or done.
        m_isLocked = false;
        // A ladder race whose index equals LadderRacesWon never assigns these flags, so it keeps
        // this reset state and stays playable.
        m_isCompleted = false;

        // The tier is taken from the payload and also selects which tier's save data is read
        // below.
        int tier = m_raceEventPayload.Tier;
        TierEvent tierEvent = m_raceEventPayload.TierEvent;
        // Read from the current save on every call, so progress made since the last refresh is
        // reflected.
        Save.TierSaveData tierSaveData = HutchSaveManager<Save>.Current.GetTier(tier);
        RaceEventType raceEventType = m_raceEventPayload.RaceEventType;

        // Based on the race event type
        switch (raceEventType)
        {
            // The branches below are checked in order: unlocked, then completed, then super boost,
            // then locked. Afterwards a PP shortfall takes priority over the locked text. For
            // example, MinPP 500 with the player at 420 gives "500 PP (+80)".
            case RaceEventType.Boss:
                {
                    // Get the player pp
                    int playerPp = m_raceEventPayload.CurrentCarPP;

                    // Check whether the player has enough PP and has just beaten the preceeding boss
                    if (playerPp >= tierEvent.MinPP && tierSaveData.BossesBeaten == (tierEvent.RaceEvents[0].BossIndex - 1))
                    {
                        // The boss is unlocked
                        m_isLocked = false;
                        m_isCompleted = false;
                    }
                    else if (tierSaveData.BossesBeatenAtLastUnlock < tierSaveData.BossesBeaten && tierSaveData.BossesBeaten == tierEvent.RaceEvents[0].BossIndex)
                    {
                        // The boss is completed
                        m_isLocked = false;
                        // Shown as completed only while this is the most recently beaten boss and
                        // a boss has been beaten since the last unlock snapshot. Once
                        // BossesBeatenAtLastUnlock catches up, this branch no longer matches and
                        // the boss falls through to locked.
                        m_isCompleted = true;
                    }
                    else if (m_raceEventPayload.SuperBoostBossRaceAvailable == true && m_raceEventPayload.IsAttemptingSuperBoostBossRace == true)
                    {
                        // The super boost boss race is available and the player has not completed it
                        m_isLocked = false;
                        // An active super boost attempt reopens the boss whatever the PP or beaten
                        // count. This must match the condition that shows the super boost image in
                        // RefreshElements.
                        m_isCompleted = false;
                    }
                    else
                    {
                        // The boss is locked
                        m_isLocked = true;
                        m_isCompleted = false;
                    }

                    // Check whether we need to display the pp UI
                    if (playerPp < tierEvent.MinPP)
                    {
                        // Set the info string to show the pp requirement
                        m_infoString = string.Format("{0} PP (+{1})", tierEvent.MinPP, tierEvent.MinPP - playerPp, true);
                    }
                    else if (m_isLocked == true)
                    {
                        // Set the info string to localised text for locked
                        m_infoString = HutchCore.Localise(m_lockedLocalisationKey);
                    }

                    break;
                }

            default:
                {
                    // Check whether we can unlock this event by beating the preceeding boss
                    if (tierSaveData.BossesBeaten < tierEvent.MinBossenBeaten)
                    {
                        // Every non-boss event stays locked until enough bosses in the tier are
                        // beaten. This check runs before any timer or ladder rule.
                        m_isLocked = true;
                        m_isCompleted = false;
                        m_infoString = HutchCore.Localise(m_lockedLocalisationKey);
                    }
                    else
                    {
                        // Fetch the completed timestamp for this race type
                        List<int> completedTimestamps = HutchSaveManager<Save>.Current.GetCompletedRestrictionRacesForTier(tier, raceEventType.ToString());

                        // Based on the race event type
                        switch (raceEventType)
                        {
                            // These types are limited to TimePeriodMaxRaces races in any rolling
                            // window of TimePeriodInMins. A period of 0 means there is no limit.
                            // With no recorded timestamps, the event also stays open.
                            case RaceEventType.EasyMoney:
                            case RaceEventType.DoublePayout:
                                {
                                    // Check whether there is a time limit
                                    if (tierEvent.TimePeriodInMins != 0)
                                    {
                                        // Check whether there are any recorded timestamps
                                        if (completedTimestamps != null)
                                        {
                                            // Determine how long until the next race is available
                                            TimeSpan timeUntilNextAvailableRace = GetTimeUntilNextAvailableRace(completedTimestamps, tierEvent.TimePeriodMaxRaces, tierEvent.TimePeriodInMins);

                                            // Determine whether the player can compete in this race
                                            if (timeUntilNextAvailableRace != TimeSpan.Zero)
                                            {
                                                // A non-zero wait means the limit is reached. The
                                                // countdown text replaces the info string until the
                                                // Update poll finds the wait has ended.
                                                m_isLocked = true;
                                                m_isCompleted = false;
                                                // D2 pads each part to two digits, so 1 hour, 5
                                                // minutes and 9 seconds shows as 01:05:09.
                                                m_infoString = string.Format("{0:D2}:{1:D2}:{2:D2}", timeUntilNextAvailableRace.Hours, timeUntilNextAvailableRace.Minutes, timeUntilNextAvailableRace.Seconds);
                                            }
                                        }
                                    }

                                    break;
                                }

                            // LadderRacesWon is used as the index of the next rung. Lower indices
                            // are completed, higher ones are locked, and the equal one keeps the
                            // unlocked reset state.
                            case RaceEventType.Ladder:
                                {
                                    // Get the next ladder race index for the player
                                    int nextLadderRaceIndex = tierSaveData.LadderRacesWon;

                                    // Determine whether we have completed all ladder races or not
                                    if (nextLadderRaceIndex < tierEvent.RaceEvents.Length)
                                    {
                                        // Determine whether the player needs to complete this ladder race or not
                                        if (m_raceEventPayload.RaceEventIndex < nextLadderRaceIndex)
                                        {
                                            m_isLocked = false;
                                            m_isCompleted = true;
                                        }
                                        else if (m_raceEventPayload.RaceEventIndex > nextLadderRaceIndex)
                                        {
                                            m_isLocked = true;
                                            m_isCompleted = false;
                                        }
                                    }
                                    else
                                    {
                                        // Once every rung is won, all ladder entries show as
                                        // completed, including the last.
                                        m_isLocked = false;
                                        m_isCompleted = true;
                                    }

                                    break;
                                }

                            // A daily race reopens 24 hours after the most recent completion, not
                            // at a calendar boundary. The last entry in the list is treated as the
                            // latest one.
                            case RaceEventType.Daily:
                                {
                                    // Check whether there are any timestamps
                                    if (completedTimestamps != null)
                                    {
                                        // Determine the time difference from now until tomorrow
                                        DateTime now = TimeUtils.UtcNow;
                                        DateTime nextTimestamp = completedTimestamps.Last().FromUnixTimestamp().AddDays(1);

                                        if (now < nextTimestamp)
                                        {
                                            // The boss race is locked, display countdown timer
                                            m_isLocked = true;
                                            m_isCompleted = false;
                                            TimeSpan diff = nextTimestamp - now;
                                            // Casting TotalHours to int keeps the whole hours, so
                                            // a wait of 24 hours or more is not wrapped back to
                                            // zero.
                                            m_infoString = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)diff.TotalHours, diff.Minutes, diff.Seconds);
                                        }
                                    }
                                    break;
                                }
                        }
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Refresh the elements.
    /// </summary>
    protected virtual void RefreshElements()
    {
        // Check whether we have a name
        if (m_name != null)
        {
            // Check whether the race event is a ladder event
            if (m_raceEventPayload.RaceEventType == RaceEventType.Ladder)
            {
                // Ladder names are 1-based and clamped to the number of rungs. With 5 rungs, index
                // 4 shows "5", and any larger index also shows "5".
                int numberOfEvents = m_raceEventPayload.TierEvent.RaceEvents.Length;
                int raceEventNumber = Mathf.Min(m_raceEventPayload.RaceEventIndex + 1, numberOfEvents);

                // Check whether to use short name or not
                if (m_useShortName)
                {
                    // Set the name text
                    m_name.text = raceEventNumber.ToString();
                }
                else
                {
                    // Set the name text
                    m_name.text = string.Format("{0} {1}", m_raceEventPayload.TierEvent.DisplayName, raceEventNumber);
                }
            }
            else
            {
                // Set the name text
                m_name.text = m_raceEventPayload.TierEvent.DisplayName;
            }
        }

        // Check whether we have a name BG
        if (m_nameBG != null)
        {
            // Check whether we are locked
            m_nameBG.color = m_isLocked ? kLockedColour : m_nameBGColour;
        }

        // Check whether we have an info label
        if (m_infoLabel != null)
        {
            // Check whether we have an info string
            if (string.IsNullOrEmpty(m_infoString) == false)
            {
                // Set the info text and enable it
                m_infoLabel.text = m_infoString;
                // Only a non-empty info string shows the label. An empty one hides it, so stale
                // text from an earlier state is not shown.
                m_infoLabel.enabled = true;
            }
            else
            {
                // Disable the info label
                m_infoLabel.enabled = false;
            }
        }

        // Check whether we have a race type image
        if (m_raceTypeImage != null)
        {
            // Check whether we are a boss race type
            if (m_raceEventPayload.RaceEventType == RaceEventType.Boss)
            {
                // Check whether this game object is active and enabled
                if (this.gameObject.activeInHierarchy == true)
                {
                    // Check whether we should load the image as a thumb (today panel) or as a boss image
                    if (m_raceTypeThumbnailImage == true)
                    {
                        // Load the boss image from resources async
                        string bossImagePath = string.Format("BossTier{0}_Thumb", m_raceEventPayload.Tier);
                        // Coroutines can only run on an active object, so the load is skipped
                        // while hidden. The image is then filled in by the next refresh that runs
                        // while the element is active. Tier 2, for example, loads
                        // "BossTier2_Thumb" from Resources.
                        StartCoroutine(LoadBossImage(bossImagePath));
                    }
                    else
                    {
                        // Load the boss image from resources async
                        string bossImagePath = string.Format("BossTier{0}_Panel", m_raceEventPayload.Tier);
                        // Same as the thumbnail path but with the "_Panel" suffix. For example,
                        // tier 2 loads "BossTier2_Panel".
                        StartCoroutine(LoadBossImage(bossImagePath));
                    } 
                }
            }
            else
            {
                // Get the race type index
                int sourceIndex = (int)m_raceEventPayload.RaceEventType;

                // Check whether the index is within bounds
                if (sourceIndex < m_raceTypeSprites.Length)
                {
                    // Set the race type image
                    m_raceTypeImage.sprite = m_raceTypeSprites[sourceIndex];
                }
                else
                {
                    // The race type sprites are indexed by the enum's numeric value, so entries
                    // must follow the declaration order of RaceEventType.
                    Debug.LogError("No race type sprite set for race type " + m_raceEventPayload.RaceEventType);
                }
            }
        }

        // Check whether we have a boss quote label
        if (m_bossQuoteLabel != null)
        {
            // Check whether we are a boss race type
            if (m_raceEventPayload.RaceEventType == RaceEventType.Boss)
            {
                // Set the boss text and enable it
                m_bossQuoteLabel.text = "Insert a sarcastic boss quote here!";
                m_bossQuoteLabel.enabled = true;
            }
            else
            {
                // Enable the boss quote label
                m_bossQuoteLabel.enabled = true;
            }
        }

        // Check whether we have a tier image
        if (m_tierImage != null)
        {
            // Get the information for the tierSprite
            int tierSpriteIndex = m_raceEventPayload.Tier - 1;

            // Check whether the index is within bounds
            if (tierSpriteIndex < m_tierSprites.Length)
            {
                // Set the tier image
                m_tierImage.sprite = m_tierSprites[tierSpriteIndex];
            }
            else
            {
                // The tier sprites are indexed by tier minus one, so tier 1 uses element 0.
                Debug.LogError("No tier sprite set for tier " + m_raceEventPayload.Tier);
            }
        }

        // Check whether we have a tier edge image
        if (m_tierEdgeImage != null)
        {
            // Check whether we should colour the image or not
            if (m_colourTierEdgeImage == true)
            {
                // Fetch the colour for the tier edge
                Palette.Key tierEdgeColourKey = Palette.TierToMainTierKey(m_raceEventPayload.Tier);
                // The colour is still set while locked, but the edge is hidden below whenever the
                // event is locked.
                m_tierEdgeImage.color = Palette.GetColour(tierEdgeColourKey);
            }

            // Set the tier edge enabled
            m_tierEdgeImage.enabled = (m_isLocked == false);
        }

        // Check whether we have a tick image
        if (m_tickImage != null)
        {
            // Enable the tick image if unlocked
            m_tickImage.enabled = m_isCompleted;
        }

        // Check whether we have a padlock image
        if (m_padlockImage != null)
        {
            // Enable the padlock image if locked
            m_padlockImage.enabled = m_isLocked;
        }

        // Determine the difficult image/label
        int difficultyIndex = GetDifficultyIndex(m_raceEventPayload.RaceEvent, m_raceEventPayload.CurrentCarPP);
        
        // Check whether the difficulty image index is within bounds
        if (m_difficultyImage != null && difficultyIndex < m_difficultySprites.Length)
        {
            // Set the difficult image sprite
            m_difficultyImage.sprite = m_difficultySprites[difficultyIndex];
        }

        // Check whether the difficulty label index is bounds
        if (m_difficultyLabel != null)
        {
            // Check whether the difficulty label index is bounds
            if (difficultyIndex < kDifficultyLocalisationKeys.Length)
            {
                // Set the difficult label test
                m_difficultyLabel.text = HutchCore.Localise(kDifficultyLocalisationKeys[difficultyIndex]);
            }

            // Check whether we should colour the difficulty label
            if (m_colourDifficultyLabel == true)
            {
                // Check whether the difficulty label index is bounds
                if (difficultyIndex < kDifficultyPaletteKeys.Length)
                {
                    // Set the difficult colour based on difficulty
                    m_difficultyLabel.color = Palette.GetColour(kDifficultyPaletteKeys[difficultyIndex]);
                }
                else
                {
                    // Revert the difficulty label colour
                    m_difficultyLabel.color = m_difficultyLabelColour;
                }
            }
            else
            {
                // Revert the difficulty label colour
                m_difficultyLabel.color = m_difficultyLabelColour;
            }
        }

        // Check whether we should enable/disable/colour the difficulty label background
        if (m_difficultyLabelBG != null)
        {
            // Check whether we should colour the label background
            if (m_colourDifficultyLabelBG == true)
            {
                // Check whether the difficulty label index is bounds
                if (difficultyIndex < kDifficultyPaletteKeys.Length)
                {
                    // Set the difficult label background colour based on difficulty
                    m_difficultyLabelBG.color = Palette.GetColour(kDifficultyPaletteKeys[difficultyIndex]);
                }
                else
                {
                    // Revert the difficulty label colour
                    m_difficultyLabelBG.color = m_difficultyLabelBGColour;
                }
            }
            else
            {
                // Revert the difficulty label colour
                m_difficultyLabelBG.color = m_difficultyLabelBGColour;
            }
        }

        // Check whether we have a race event prizes element
        if (m_raceEventPrizesElement != null)
        {
            // Get the race event
            RaceEventData raceEventData = Game.Get.RaceDatabase.GetRaceEventData(m_raceEventPayload.RaceEvent.ID);

            // Check whether we are to hide the prizes if locked
            if (m_hideRaceEventPrizesIfLocked == true)
            {
                // Check whether we are locked or not
                if (m_isLocked == true)
                {
                    // Refresh the race event prizes element - null prizes hides everything
                    m_raceEventPrizesElement.Refresh(null);
                }
                else
                {
                    // Refresh the race event prizes element
                    m_raceEventPrizesElement.Refresh(raceEventData);
                }
            }
            else
            {
                // Refresh the race event prizes element
                m_raceEventPrizesElement.Refresh(raceEventData);
            }
        }

        // Refresh the entry criteria
        RefreshEntryCriteria();

        // Check whether we should show (and animate?) the super boost boss race image
        if (m_superBoostRaceImage != null)
        {
            // Uses the same condition that unlocks a boss for a super boost attempt in
            // DetermineState.
            m_superBoostRaceImage.enabled = m_raceEventPayload.SuperBoostBossRaceAvailable == true && m_raceEventPayload.IsAttemptingSuperBoostBossRace == true;
        }

        // Check whether we should show (and animate?) the highlight image
        if (m_highlight != null)
        {
            // The highlight stays on until the tutorial's race step is completed.
            m_highlight.enabled = (TutorialManager.Get.IsRaceStepCompleted() == false);
        }        
    }

    /// <summary>
    /// Gets the difficulty index.
    /// </summary>
    protected int GetDifficultyIndex(RaceEvent raceEvent, int currentCarPP)
    {
        // 0 == Easy, 1 == Medium, 2 == Hard
        int difficultyIndex = 0;

        // Check whether we have a manual difficulty override
        if (raceEvent.DifficultyOverride != -1)
        {
            // Set the difficulty
            difficultyIndex = raceEvent.DifficultyOverride;
        }
        else
        {
            // Check whether our PP qualifies in the medium pp category
            if (currentCarPP < raceEvent.MediumDifficultyPP)
            {
                // A lower PP means a harder race. For example, with MediumDifficultyPP 300 and
                // EasyDifficultyPP 400, PP 250 gives 2 (hard), 350 gives 1 (medium), and 400 or
                // more gives 0 (easy).
                difficultyIndex = 2;
            }

            // Check whether our PP qualifies in the easy pp category
            else if (currentCarPP < raceEvent.EasyDifficultyPP)
            {
                // Reached only when the PP is at least MediumDifficultyPP but below
                // EasyDifficultyPP.
                difficultyIndex = 1;
            }
        }

        // Return the index
        return difficultyIndex;        
    }

    /// <summary>
    /// Gets the time until next available race.
    /// </summary>
    protected TimeSpan GetTimeUntilNextAvailableRace(List<int> races, int maxRaces, int mins)
    {
        DateTime now = TimeUtils.UtcNow;          // current time
        DateTime nowMinusWindow = now.AddMinutes(-mins);  // now minus window (race duration in minutes)

        // test how many raced events have happened inside the rolling window, from most recent to oldest
        int raceCount = 0;
        // Walks from the newest timestamp back to the oldest. The early break below assumes the
        // list is in ascending time order, so every entry before the first one outside the window
        // is also outside it.
        for (int i = races.Count - 1; i >= 0; --i)
        {
            DateTime race = races[i].FromUnixTimestamp();  // unix timestamp of race start time 
            // Uses <=, so a race exactly one window length old no longer counts against the limit.
            if (race <= nowMinusWindow)
            {
                break;  // raced before the rolling window, take all previous dates as read
            }

            raceCount++;  // raced within the window  

            // see if we satisfy how many races we raced within the rolling window 
            if (raceCount == maxRaces)
            {
                // Stopping at maxRaces matters. Counting further would make raceCount exceed the
                // limit, so the equality test below would fail and report the race as available.
                break;  // we have raced max allowed, no need to continue
            }
        }

        // if we have staisfied the maximum races then calculate when the race furtherst back in the window disappears outside the dolling window for time remaining
        if (raceCount == maxRaces)
        {
            // With timestamps stored oldest first, index Count minus raceCount is the oldest race
            // still counted, and the wait ends when it leaves the window. For example, with a 60
            // minute window, a limit of 3, races at 10:05, 10:20 and 10:40, and the time now
            // 10:50, index 0 (10:05) expires at 11:05, so 15 minutes remain. The result is always
            // positive here, because that race lies after now minus the window.
            DateTime nextRaceTime = races[(races.Count - raceCount)].FromUnixTimestamp().AddMinutes(mins);
            TimeSpan timeToNextRace = nextRaceTime - now;
            return timeToNextRace;
        }

        // otherwise the race is available now 
        return TimeSpan.Zero;
    }

    /// <summary>
    /// Loads the boss image.
    /// </summary>
    protected IEnumerator<YieldInstruction> LoadBossImage(string bossImagePath)
    {
        // Store that we are waiting for the requested image
        m_pendingBossImagePath = bossImagePath;

        // Make the race type image completely transparent while waiting for the image
        Color waitingForImageColour = Color.white;
        // The image is made fully transparent so that the previous sprite does not show while the
        // new one loads.
        waitingForImageColour.a = 0.0f;
        // It stays transparent until a matching load completes and restores white.
        m_raceTypeImage.color = waitingForImageColour;

        // Load the image asynchronously        
        ResourceRequest request = Resources.LoadAsync<Sprite>(bossImagePath);

        // Wait for the request
        yield return request;

        // Check whether we are still expecting the image or not
        if (m_pendingBossImagePath == bossImagePath)
        {
            // Set the race type image
            m_raceTypeImage.sprite = request.asset as Sprite;
            // Only the most recent request is applied. An older load that finishes after a newer
            // Refresh sees a different pending path and is discarded. A missing resource leaves
            // the sprite null but still restores the colour.
            m_raceTypeImage.color = Color.white;
            // Clearing the path means a second load of the same path, finishing later, does not
            // reapply the sprite.
            m_pendingBossImagePath = string.Empty;
        }
    }

    //---------------------------------------------------------------------------------------------

    // Public Methods

    /// <summary>
    /// Refresh the specified Race Event Payload.
    /// </summary>
    public virtual void Refresh(RaceEventPayload raceEventPayload)
    {
        // Store the race event payload
        m_raceEventPayload = raceEventPayload;

        // Determine the state
        DetermineState();

        // Refresh our elements based on the race event payload
        RefreshElements();

        // Store the timestamp of the last update
        m_lastUpdateTime = Time.unscaledTime;
    }

    /// <summary>
    /// Refresh the specified tier, raceEventType and currentCarPP.
    /// </summary>
    public virtual void Refresh(int tier, RaceEventType raceEventType, int currentCarPP)
    {
        // Build the race event payload from the params
        m_raceEventPayload = new RaceEventPayload(tier, raceEventType, currentCarPP);

        // Check whether we should set the player into SuperBoost mode or not
        if (m_raceEventPayload.SuperBoostBossRaceAvailable == true && m_raceEventPayload.IsAttemptingSuperBoostBossRace == true)
        {
            // Set the player into SuperBoost mode, this will determine whether the car needs to be at max pp for completion or not
            m_raceEventPayload.PlayerSuperBoostModeActive = true;
        }

        // Determine the state
        DetermineState();

        // Refresh our elements based on the race event payload
        RefreshElements();

        // Store the timestamp of the last update
        m_lastUpdateTime = Time.unscaledTime;
    }

    /// <summary>
    /// Refreshs the entry criteria.
    /// </summary>
    public virtual void RefreshEntryCriteria()
    {
        // Check whether we have an entry criteria element
        if (m_raceEventEntryCriteriaElement != null)
        {
            // Check whether we have a race event payload
            if (m_raceEventPayload != null)
            {
                // Get the race event
                RaceEventData raceEventData = Game.Get.RaceDatabase.GetRaceEventData(m_raceEventPayload.RaceEvent.ID);

                // Check whether we have a found the race event
                if (raceEventData != null)
                {
                    // Enable the elements contents but not the game object parent
                    m_raceEventEntryCriteriaElement.gameObject.SetActive(true);

                    // Check whether we have an entry criteria
                    if (raceEventData.HasEntryCriteria() == true)
                    {
                        // Refresh the entry criteria
                        m_raceEventEntryCriteriaElement.Refresh(raceEventData.GetEntryCriteria(), m_isStoreAvailable);
                    }
                    else
                    {
                        // Refresh the entry criteria with null to disable it
                        m_raceEventEntryCriteriaElement.Refresh(null, m_isStoreAvailable);
                    }
                }
                else
                {
                    // Disable the elements contents
                    m_raceEventEntryCriteriaElement.gameObject.SetActive(false);
                }
            }
            else
            {
                // Disable the elements contents
                m_raceEventEntryCriteriaElement.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Raises the store available changed event.
    /// </summary>
    public virtual void OnStoreAvailableChanged(bool isStoreAvailable)
    {
        // Set the is available flag
        m_isStoreAvailable = isStoreAvailable;
    }

    /// <summary>
    /// Raises the entry criteria purchase complete event.
    /// </summary>
    public virtual void EntryCriteriaPurchaseComplete(string purchaseId)
    {
        // Check whether we have an entry criteria element
        if (m_raceEventEntryCriteriaElement != null)
        {
            // Passed on only when an entry criteria element is assigned. Otherwise the purchase
            // notice is dropped here.
            m_raceEventEntryCriteriaElement.PurchaseComplete(purchaseId);
        }
    }

    /// <summary>
    /// Raises the clicked event.
    /// </summary>
    public virtual void OnClicked()
    {
        // Check whether the race event element is clickable
        if (m_raceEventPayload != null && m_isLocked == false && m_isCompleted == false)
        {
            // Check which event should be raised
            switch (m_clickedEvent)
            {
                // Selection only routes the payload. Starting goes through the tier, fuel and
                // entry criteria checks in TryRaceStart.
                case ClickedEvent.RaceSelected:
                    {
                        // Route the event
                        EventRouter.Global.RouteEvent(
                            GameUIEventCode.RaceSelected,
                            m_raceEventPayload);

                        break;
                    }

                case ClickedEvent.RaceStarted:
                    {
                        // Attempt to start the race
                        TryRaceStart(m_raceEventPayload);

                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Raises the disabled clicked event.
    /// </summary>
    public virtual void OnDisabledClicked()
    {

    }

    //---------------------------------------------------------------------------------------------

    // Static Methods

    /// <summary>
    /// Tries to start a race.
    /// </summary>
    public static void TryRaceStart(RaceEventPayload raceEventPayload)
    {
        // Get the current car for the player
        Save.CarSaveData currentCar = HutchSaveManager<Save>.Current.GetCurrentCar();
        // With no current car, the click does nothing.
        if (currentCar != null)
        {
            // Get the car data
            CarData currentCarData = CarDatabase.GetByGuid(currentCar.CarDataGuid);

            // Check whether we are in the correct tier
            if (currentCarData.Tier != raceEventPayload.Tier)
            {
                // Create the data for the car select popup
                CarSelectPopup.Data data = new CarSelectPopup.Data(
                    source: CarSelectPopup.Data.Source.SaveGame,
                    minTier: raceEventPayload.Tier,
                    maxTier: raceEventPayload.Tier);

                // Open the car select popup
                EventRouter.Global.RouteEvent(
                    WelnoDexEventCode.OpenPopup,
                    new object[] { PopupNames.CarSelectPopup, data });
            }
            else
            {
                // Get the race event
                var raceEvent = raceEventPayload.RaceEvent;

                // Check whether we have enough energy to pay the cost
                if (Game.Get.Fuel.CanSpendFuel(raceEvent.FuelCost) == true)
                {
                    // Check whether this race event has an entry criteria
                    var raceEventData = Game.Get.RaceDatabase.GetRaceEventData(raceEvent.ID);
                    // If no race event data is found, the race does not start and no message is
                    // shown, even when there is enough fuel.
                    if (raceEventData != null)
                    {
                        // Do we have an entry criteria?
                        if (raceEventData.HasEntryCriteria() == true)
                        {
                            // Check whether the user passes the entry criteria
                            if (raceEventData.GetEntryCriteria().Check(currentCar, currentCarData) == true)
                            {
                                // Track the event
                                EventRouter.Global.RouteEvent(
                                    GameUIEventCode.RaceStarted,
                                    raceEventPayload);
                            }
                            else
                            {
                                // Show a message popup that we didn't fullfil the entry criteria
                                MessagePopup.Data data = new MessagePopup.Data("ENTRY CRITERIA", "Did not fulfil the entry criteria for " + raceEventPayload.TierEvent.DisplayName + "!");
                                // The race does not start, and the popup names the tier event
                                // whose criteria failed.
                                EventRouter.Global.RouteEvent(WelnoDexEventCode.OpenPopup, new object[] { PopupNames.MessagePopup, data });
                            }
                        }
                        else
                        {
                            // Track the event
                            EventRouter.Global.RouteEvent(
                                GameUIEventCode.RaceStarted,
                                raceEventPayload);
                        }
                    }
                }
                else
                {
                    // The fuel shortfall is reported with the current fuel and the cost before the
                    // out of fuel popup opens.
                    Analytics.FuelOut.Error(Game.Get.Fuel.GetFuel(), raceEvent.FuelCost);
                    // Open the out of fuel popup
                    OutOfFuelPopup.Data data = new OutOfFuelPopup.Data(LocalisationKeys.OUT_OF_FUEL);

                    // Open the popup and sets its data
                    EventRouter.Global.RouteEvent(
                        WelnoDexEventCode.OpenPopup,
                        new object[] { PopupNames.OutOfFuelPopup, data });
                }
            }
        }
    }
}
