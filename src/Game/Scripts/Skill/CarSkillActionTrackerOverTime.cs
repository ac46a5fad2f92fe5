/*
 * Shared base for trackers scored per second while an action lasts. Each active update adds the
 * frame time to a streak timer and to totals of action time and distance. When the streak reaches
 * the threshold the multiplier flag is raised and the streak restarts; any inactive update resets
 * the streak. Scoring is one action per update at the per-second rate, scaled by frame time in the
 * base class.
 */
using UnityEngine;

public abstract class CarSkillActionTrackerOverTime : CarSkillActionTracker
{
    private float m_score_per_second;
    private float m_time_active_to_increase_multiplier;
    /// <summary>
    /// Current unbroken streak; reset when broken and each time it reaches the threshold.
    /// </summary>
    private float m_time_active;

    private float m_total_action_time;
    private float m_total_action_distance; //Metres

    private float m_multiplier_increase;

    public CarSkillActionTrackerOverTime(CarController car_controller, float score_per_second, float time_active_to_increase_multiplier, float multiplier_increase) :
    base(car_controller)
    {
        m_score_per_second = score_per_second;
        m_time_active_to_increase_multiplier = time_active_to_increase_multiplier;
        m_time_active = 0.0f;

        m_total_action_time = 0.0f;
        m_total_action_distance = 0.0f;

        m_multiplier_increase = multiplier_increase;
    }

    public float TotalActionTime() { return m_total_action_time; }
    public float TotalActionDistance() { return m_total_action_distance; }

    protected override bool UpdateTrackerInternal() 
    { 
        bool performed_action_this_update = CheckActionPerformedThisUpdate();
        if (performed_action_this_update)
        {
            m_time_active += Time.deltaTime;

            //Keep track of our total time and distance recorded for matching up with stats/achievements/medals
            m_total_action_time += Time.deltaTime;
            // Distance is speed times frame time, vertical speed included.
            m_total_action_distance += Time.deltaTime * m_car_controller.Rigidbody.velocity.magnitude;
            
            // E.g. a 2 s threshold at 0.02 s frames is reached after about 100 active frames,
            // raises the flag once and starts counting again; a threshold of 0 raises it every
            // active frame.
            if (m_time_active >= m_time_active_to_increase_multiplier)
            {
                m_multiplier_increase_this_update = true;
                m_time_active = 0.0f;
            }
        }
        else
        {
            m_time_active = 0.0f;
        }

        return performed_action_this_update;
    }
    
    protected override float PointsScoredPerAction()
    {
        return m_score_per_second;
    }

    protected override int ActionsPerformedThisUpdate()
    {
        return 1;
    }

    protected override float MultiplierIncrease()
    {
        return m_multiplier_increase;
    }

    protected override bool PointsScoredOverTime()
    {
        return true;
    }
}
