/*
 * Base for skill trackers that score a car's actions each update. UpdateTracker clears the
 * multiplier flag, lets the subclass update its state and report whether the action happened, then
 * scores per-action points times the action count, scaled by Time.deltaTime for actions scored
 * over time, and adds that to the running total. PointsScoredThisUpdate and
 * MultiplierIncreaseThisUpdate describe the latest UpdateTracker call, so read them after it.
 */
using UnityEngine;

public abstract class CarSkillActionTracker
{
    private float m_points_scored;
    private float m_points_scored_this_update;

    protected CarController m_car_controller;
    protected bool m_performed_tracked_action_this_update;
    protected bool m_multiplier_increase_this_update;

    protected abstract bool UpdateTrackerInternal();
    protected abstract float PointsScoredPerAction();
    protected abstract int ActionsPerformedThisUpdate();
    protected abstract float MultiplierIncrease();
    protected abstract bool PointsScoredOverTime();
    protected abstract bool CheckActionPerformedThisUpdate(); 
    
    public CarSkillActionTracker(CarController car_controller)
    {
        m_car_controller = car_controller;
        m_performed_tracked_action_this_update = false;
        m_multiplier_increase_this_update = false;
    }

    public void UpdateTracker()
    {
        // Cleared before UpdateTrackerInternal, which is where the subclasses set it.
        m_multiplier_increase_this_update = false;

        m_performed_tracked_action_this_update = UpdateTrackerInternal();

        if (m_performed_tracked_action_this_update)
        {
            float time_scale = PointsScoredOverTime() ? Time.deltaTime : 1.0f;
            // E.g. 50 per second over a 0.02 s frame scores 1; two overtakes at 100 each score
            // 200.
            m_points_scored_this_update = PointsScoredPerAction() * ActionsPerformedThisUpdate() * time_scale;
        }
        else
        {
            m_points_scored_this_update = 0.0f;
        }

        m_points_scored += m_points_scored_this_update;
    }

    public float PointsScoredThisUpdate()
    {
        return m_points_scored_this_update;
    }

    public float PointsScored()
    {
        return m_points_scored;
    }

    public float MultiplierIncreaseThisUpdate()
    {
        //If we've trigger a multiplier increase this update, return our multiplier increase
        //otherwise return 0.0f
        return m_multiplier_increase_this_update ? MultiplierIncrease() : 0.0f;
    }
}
