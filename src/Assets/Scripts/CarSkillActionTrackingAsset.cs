/*
 * Holds the editable tuning for skill scoring. CarSkillActionTracking loads it from Resources
 * under the name "CarSkillActionTrackingAsset" and passes each group's values into the matching
 * tracker constructor. The fields hold defaults for a newly created asset.
 */
using UnityEngine;

[CreateAssetMenu]
public class CarSkillActionTrackingAsset : ScriptableObject {
    [Header("General")]
    public float m_score_streak_timer = 1;
    [Header("Drafting")]
    public float m_drafting_score_per_second = 100;
    public float m_drafting_time_active_to_increase_multiplier = 1;
    public float m_drafting_multiplier_increase = 1;
    public float m_drafting_distance = 5;
    public float m_drafting_angle_degrees = 45;
    [Header("Drifting")]
    public float m_drifting_score_per_second = 100;
    public float m_drifting_time_active_to_increase_multiplier = 1;
    public float m_drifting_multiplier_increase = 1;
    [Header("Jumping")]
    public float m_jumping_score_per_second = 100;
    public float m_jumping_time_active_to_increase_multiplier = 1;
    public float m_jumping_multiplier_increase = 1;
    [Header("Overtaking")]
    public float m_overtaking_score_per_overtake = 1000;
    public float m_overtaking_time_between_overtakes_to_increase_multiplier = 1;
    public float m_overtaking_multiplier_increase = 1;
    [Header("Race Start")]
    public float m_race_start_perfect_start_score = 1000;
    public float m_race_start_perfect_start_multiplier_increase = 1;
    public float m_race_start_good_start_score = 500;
    /// <summary>
    /// With these defaults only a perfect start raises the multiplier. A bad start scores nothing.
    /// </summary>
    public float m_race_start_good_start_multiplier_increase = 0;
    public float m_race_start_bad_start_score = 0;
    public float m_race_start_bad_start_multiplier_increase = 0;
}
