using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CarSkillActionTrackingHUD : MonoBehaviour
{
    [SerializeField]
    ZalnoviaAnimatedValueText m_total_score_text;
    [SerializeField]
    ZalnoviaAnimatedValueText m_score_streak_text;
    [SerializeField]
    HutchText m_multiplier_text;
    [SerializeField]
    GameObject m_total_points_panel;
    [SerializeField]
    GameObject m_score_streak_panel;
    [SerializeField]
    HutchText m_description_text;
  
    [SerializeField]
    float m_total_points_panel_dismiss_time = 1f;
    [SerializeField]
    float m_score_streak_panel_dismiss_time = 0.5f;
    [SerializeField]
    float m_action_description_dismiss_time = 1f;

    CarSkillActionTracking m_tracking;
    Coroutine m_total_points_dismissal_coroutine;
    Coroutine m_score_streak_dismissal_coroutine;
    Coroutine m_description_text_coroutine;

    List<CarSkillActionTracking.TrackedAction> m_pending_tracked_actions = new List<CarSkillActionTracking.TrackedAction>();
    int m_last_active_tracked_actions;
    int m_last_score_streak;
    int m_last_total_score;

    /// <summary>
    /// Indexed by the enum's integer value; any action not assigned in Awake stays null and would
    /// show as empty text.
    /// </summary>
    string[] m_description_localisation = new string[EnumUtils.Count<CarSkillActionTracking.TrackedAction>()];

    void Awake()
    {
        m_description_localisation[(int)CarSkillActionTracking.TrackedAction.Drafting] = HutchCore.Localise(LocalisationKeys.SKILL_ACTION_DRAFTING.ToString());
        m_description_localisation[(int)CarSkillActionTracking.TrackedAction.Drifting] = HutchCore.Localise(LocalisationKeys.SKILL_ACTION_DRIFTING.ToString());
        m_description_localisation[(int)CarSkillActionTracking.TrackedAction.Jumping] = HutchCore.Localise(LocalisationKeys.SKILL_ACTION_JUMPING.ToString());
        m_description_localisation[(int)CarSkillActionTracking.TrackedAction.Overtaking] = HutchCore.Localise(LocalisationKeys.SKILL_ACTION_OVERTAKING.ToString());
        m_description_localisation[(int)CarSkillActionTracking.TrackedAction.RaceStart] = HutchCore.Localise(LocalisationKeys.SKILL_ACTION_RACE_START.ToString());
	}
	
	// Update is called once per frame
	void Update ()
    {
        UpdateImpl();
    }

    void UpdateImpl()
    {
        if (m_tracking != null )
        {
            // without a streak
            // dismiss the total points panel
            // dismiss the score streak panel + multiplier
            if (m_tracking.ScoreStreak() == 0)
            {
                if ( m_total_points_panel != null && m_total_points_panel.activeSelf && m_total_points_dismissal_coroutine == null )
                {
                    m_total_points_dismissal_coroutine = StartCoroutine(DismissPanel(m_total_points_panel, m_total_points_panel_dismiss_time));
                }

                if ( m_score_streak_panel != null && m_score_streak_panel.activeSelf && m_score_streak_dismissal_coroutine == null )
                {
                    m_score_streak_dismissal_coroutine = StartCoroutine(DismissPanel(m_score_streak_panel, m_score_streak_panel_dismiss_time));
                }
            }
            // during a streak
            else if ( m_tracking.ScoreStreak() > 0 )
            {
                // activate and re-initialise the total points panel if it has been hidden before
                if (m_total_points_panel != null && !m_total_points_panel.activeSelf)
                {
                    // A finished dismissal leaves its handle set; clearing it here lets a later
                    // streak end start a new dismissal.
                    if (m_total_points_dismissal_coroutine != null)
                    {
                        StopCoroutine(m_total_points_dismissal_coroutine);
                        m_total_points_dismissal_coroutine = null;
                    }

                    m_total_points_panel.SetActive( true );
                }

                // activate and re-initialise the score streak panel and the multiplier indicator if they have been hidden before
                if ( m_score_streak_panel != null && !m_score_streak_panel.activeSelf )
                {
                    if ( m_score_streak_dismissal_coroutine != null )
                    {
                        StopCoroutine( m_score_streak_dismissal_coroutine );
                        m_score_streak_dismissal_coroutine = null;
                    }

                    m_score_streak_panel.SetActive(true);
                }

                // update the score streak in the HUD
                if ( m_score_streak_text != null && m_last_score_streak != m_tracking.ScoreStreak() )
                {
                    // NOTE we assign the score value to a text box and let ZalnoviaAnimatedValueText deal with the visual output
                    m_score_streak_text.SetTarget(m_last_score_streak, m_tracking.ScoreStreak());
                }

                // update the multiplier text indicator per multiplier 
                if ( m_multiplier_text != null )
                {
                    m_multiplier_text.text = m_tracking.CurrentMultiplier().ToString("x #.##");
                }
            }

            // update the total score in the HUD
            if ( m_total_points_panel != null && m_total_points_panel.activeSelf && m_last_total_score != m_tracking.TotalScore() )
            {
                // NOTE we assign the score value to a text box and let ZalnoviaAnimatedValueText deal with the visual output
                m_total_score_text.SetTarget(m_last_total_score, m_tracking.TotalScore());
            }

            // keep last values up to date
            m_last_score_streak = m_tracking.ScoreStreak();
            m_last_total_score = m_tracking.TotalScore();

            // stop any running text display coroutine if we have no more text to display
            if ( m_pending_tracked_actions.Count == 0 && m_description_text_coroutine != null )
            {
                StopCoroutine( m_description_text_coroutine );
                m_description_text_coroutine = null;
            }

            // check each action to see if a new one has been tracked
            int active = 0;
            foreach (CarSkillActionTracking.TrackedAction action in EnumUtils.GetValues<CarSkillActionTracking.TrackedAction>())
            {
                if (m_tracking.TrackerScoredThisUpdate(action))
                {
                    active |= (1 << (int)action);
                }
            }

            // work out which actions have started being tracked
            int new_actions = active & ~m_last_active_tracked_actions;
            if ( new_actions != 0 )
            {
                foreach (CarSkillActionTracking.TrackedAction action in EnumUtils.GetValues<CarSkillActionTracking.TrackedAction>())
                {
                    int mask = (1 << (int)action);
                    // any action not already tracked should be added to the queue
                    if ( ( new_actions & mask ) != 0 && !m_pending_tracked_actions.Contains( action ) )
                    {
                        m_pending_tracked_actions.Add(action);

                        // if the tracked action description text isnt already showing then show it
                        if ( m_description_text_coroutine == null )
                        {
                            m_description_text_coroutine = StartCoroutine( ShowDescriptionText() );
                        }
                    }
                }
            }
            m_last_active_tracked_actions = active;  
        }
    }

    IEnumerator<YieldInstruction> DismissPanel(GameObject panel, float time)
    {
        yield return new WaitForSeconds(time);
        panel.SetActive(false);
    }

    /// <summary>
    /// Shows each queued action in order for m_action_description_dismiss_time seconds. The head is
    /// removed only after it has been shown, so Contains above still sees it while it is on screen.
    /// </summary>
    IEnumerator<YieldInstruction> ShowDescriptionText()
    {
        if (m_description_text != null)
        {
            while (m_pending_tracked_actions.Count > 0)
            {
                m_description_text.gameObject.SetActive(true);
                m_description_text.text = m_description_localisation[(int)m_pending_tracked_actions[0]];
                yield return new WaitForSeconds(m_action_description_dismiss_time);
                m_pending_tracked_actions.RemoveAt(0);
            }
            m_description_text.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// UpdateImpl does nothing until this is called and the player car's tracker is stored.
    /// </summary>
    public void RaceStarted()
    {
        m_tracking = RaceController.Get.PlayerCar.SkillActionTracking;
    }
}
