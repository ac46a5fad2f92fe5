/*
 * Builds the player's skill score from one tracker per TrackedAction. The constructor loads a
 * shared tuning asset from Resources and fills an array indexed by enum value. UpdateTrackers runs
 * each update and adds every tracker's points to a running streak and its multiplier increase to
 * the current multiplier. Once no points have been scored for the streak timer's length, the
 * streak times the multiplier is banked into the total and the multiplier returns to 1.
 * RaceFinished banks whatever streak remains. The integer getters floor the float values.
 */
using UnityEngine;

public class CarSkillActionTracking
{
    public enum TrackedAction
    {
        Drafting,
        Drifting,
        Jumping,
        Overtaking,
        RaceStart
    }

    public CarSkillActionTracking(CarController player_car)
    {
        m_current_multiplier = 1;
        m_time_since_last_score_change = 0;

        // The asset field is static, so only the first instance loads it. Later instances reuse
        // the cached object.
        if (m_asset == null)
        {
            m_asset = Resources.Load<CarSkillActionTrackingAsset>(m_asset_resource_name);
            Debug.Log(Topic.Cars, "Loaded resource {0}", m_asset_resource_name.Quote());
        }

        if (m_asset == null)
        {
            Debug.LogError(Topic.Cars, "Failed to load CarSkillActionTrackingAsset resource {0}", m_asset_resource_name.Quote());
            // On failure every array slot stays null and the reset time stays 0. UpdateTrackers
            // then skips all trackers, and any update without points banks at once.
            return;
        }

        m_score_streak_reset_time = m_asset.m_score_streak_timer;

        // Each tracker is stored at its enum's integer value. The Tracker* query methods rely on
        // this layout.
        m_action_trackers[(int)TrackedAction.Drafting] = new CarSkillActionTrackerDrafting(player_car, m_asset.m_drafting_score_per_second, m_asset.m_drafting_time_active_to_increase_multiplier, m_asset.m_drafting_multiplier_increase, m_asset.m_drafting_distance, m_asset.m_drafting_angle_degrees);
        m_action_trackers[(int)TrackedAction.Drifting] = new CarSkillActionTrackerDrifting(player_car, m_asset.m_drifting_score_per_second, m_asset.m_drifting_time_active_to_increase_multiplier, m_asset.m_drifting_multiplier_increase);
        m_action_trackers[(int)TrackedAction.Jumping] = new CarSkillActionTrackerJumping(player_car, m_asset.m_jumping_score_per_second, m_asset.m_jumping_time_active_to_increase_multiplier, m_asset.m_jumping_multiplier_increase);
        m_action_trackers[(int)TrackedAction.Overtaking] = new CarSkillActionTrackerOvertaking(player_car, m_asset.m_overtaking_score_per_overtake, m_asset.m_overtaking_time_between_overtakes_to_increase_multiplier, m_asset.m_overtaking_multiplier_increase);
        m_action_trackers[(int)TrackedAction.RaceStart] = new CarSkillActionTrackerRaceStart(player_car, m_asset.m_race_start_perfect_start_score, m_asset.m_race_start_perfect_start_multiplier_increase, m_asset.m_race_start_good_start_score, m_asset.m_race_start_good_start_multiplier_increase, m_asset.m_race_start_bad_start_score, m_asset.m_race_start_bad_start_multiplier_increase);
    }

    public void UpdateTrackers()
    {
        // The per-update score is cleared first, so it holds only this update's points from all
        // trackers.
        m_score_this_update = 0;

        foreach (CarSkillActionTracker tracker in m_action_trackers)
        {
            if (tracker != null)
            {
                tracker.UpdateTracker();
                // Multiplier increases build up across the streak and apply to the whole streak
                // when it is banked, not only to later points.
                m_current_multiplier += tracker.MultiplierIncreaseThisUpdate();
                m_score_this_update += tracker.PointsScoredThisUpdate();
            }
        }

        m_score_streak += m_score_this_update;

        if (m_score_this_update > 0)
        {
            // Any scoring update restarts the idle timer, which keeps the streak alive.
            m_time_since_last_score_change = 0;
        }
        else
        {
            // Time.deltaTime makes this a per-frame method. For example, with a 1 second reset
            // time at 60 fps, about 60 updates without points bank the streak.
            m_time_since_last_score_change += Time.deltaTime;
            if (m_time_since_last_score_change >= m_score_streak_reset_time)
            {
                // For example, a streak of 300 with multiplier 3 adds 900 to the total, and then
                // both reset.
                m_total_score += m_score_streak * m_current_multiplier;
                m_current_multiplier = 1;
                m_score_streak = 0;
            }
        }
    }

    public void RaceFinished()
    {
        // This banks the remaining streak without waiting for the idle timer.
        m_total_score += m_score_streak * m_current_multiplier;
        m_current_multiplier = 1;
        m_score_streak = 0;
    }

    public int TotalScore()
    {
        // The total stays a float internally. Only the returned value is floored, for example
        // 899.7 becomes 899.
        return Mathf.FloorToInt(m_total_score);
    }

    public int ScoreThisUpdate()
    {
        return Mathf.FloorToInt(m_score_this_update);
    }

    public int ScoreStreak()
    {
        return Mathf.FloorToInt(m_score_streak);
    }

    public float CurrentMultiplier()
    {
        return m_current_multiplier;
    }

    public bool TrackerScoredThisUpdate(TrackedAction action)
    {
        // This compares the unfloored float, so a fractional score such as 0.4 counts as scored
        // even though TrackerScoreThisUpdate would return 0.
        return m_action_trackers[(int)action].PointsScoredThisUpdate() > 0;
    }

    public int TrackerScoreThisUpdate(TrackedAction action)
    {
        return Mathf.FloorToInt(m_action_trackers[(int)action].PointsScoredThisUpdate());
    }

    public int TrackerTotalScore(TrackedAction action)
    {
        return Mathf.FloorToInt(m_action_trackers[(int)action].PointsScored());
    }

    public float TrackerTotalActionTime(TrackedAction action)
    {
        // Only trackers deriving from CarSkillActionTrackerOverTime accumulate time and distance.
        // Other actions report 0.
        if (m_action_trackers[(int)action] is CarSkillActionTrackerOverTime)
        {
            CarSkillActionTrackerOverTime action_over_time = (CarSkillActionTrackerOverTime)m_action_trackers[(int)action];
            return action_over_time.TotalActionTime();
        }

        return 0;
    }

    public float TrackerTotalActionDistance(TrackedAction action)
    {
        if (m_action_trackers[(int)action] is CarSkillActionTrackerOverTime)
        {
            CarSkillActionTrackerOverTime action_over_time = (CarSkillActionTrackerOverTime)m_action_trackers[(int)action];
            return action_over_time.TotalActionDistance();
        }

        return 0;
    }      

    float m_current_multiplier;

    float m_time_since_last_score_change;
    float m_score_streak_reset_time;

    float m_total_score;
    float m_score_this_update;
    float m_score_streak;

    /// <summary>
    /// The array is sized by the number of TrackedAction values, so adding an enum value adds a
    /// slot.
    /// </summary>
    CarSkillActionTracker[] m_action_trackers = new CarSkillActionTracker[EnumUtils.Count<TrackedAction>()];

    static CarSkillActionTrackingAsset m_asset = null;
    const string m_asset_resource_name = "CarSkillActionTrackingAsset";
}
