/*
 * Scores overtakes from changes in race position, where a lower number is a better place. Each
 * update keeps the previous position, reads the current one from RaceController, and when it has
 * dropped counts the places gained as overtakes, each worth a fixed score with no time scaling.
 * The multiplier flag is raised when an overtake comes within the set time of the previous one.
 */
using UnityEngine;

public class CarSkillActionTrackerOvertaking : CarSkillActionTracker
{
    private float m_score_per_overtake;
    private float m_time_between_overtakes_to_increase_multiplier;
    /// <summary>
    /// Grows by frame time while no place is gained, including while places are lost, and resets on
    /// each overtake; it starts at 0 when the tracker is made, so the first overtake is timed from
    /// then.
    /// </summary>
    private float m_time_since_last_overtake;
    private float m_multiplier_increase;

    private int m_position_last_update;
    private int m_position_this_update;
    private int m_overtakes_this_update;

    public CarSkillActionTrackerOvertaking(CarController car_controller, float score_per_overtake, float time_between_overtakes_to_increase_multiplier, float multiplier_increase) :
    base(car_controller)
    {
        m_score_per_overtake = score_per_overtake;
        m_time_between_overtakes_to_increase_multiplier = time_between_overtakes_to_increase_multiplier;
        m_time_since_last_overtake = 0.0f;
        m_multiplier_increase = multiplier_increase;

        m_position_last_update = 0;
        m_position_this_update = 0;
        m_overtakes_this_update = 0;
    }

    protected override bool UpdateTrackerInternal() 
    { 
        m_overtakes_this_update = 0;

        m_position_last_update = m_position_this_update;
        // On the first update the previous position is still 0, so any position of 0 or more
        // counts as no overtake.
        m_position_this_update = RaceController.Get.GetRacePosition();

        bool performed_action_this_update = CheckActionPerformedThisUpdate();
        if (performed_action_this_update)
        {
            // E.g. moving from 5th to 3rd gives 2 overtakes, scored as twice the per-overtake
            // score.
            m_overtakes_this_update = m_position_last_update - m_position_this_update;

            //If we overtook within the time since our last overtake, increase multiplier
            if (m_time_since_last_overtake <= m_time_between_overtakes_to_increase_multiplier)
            {
                // The timer is read before the reset below, so the check measures the gap since
                // the previous overtake.
                m_multiplier_increase_this_update = true;
            }

            m_time_since_last_overtake = 0.0f;
        }
        else
        {
            m_time_since_last_overtake += Time.deltaTime;
        }

        return performed_action_this_update;
    }

    protected override float PointsScoredPerAction()
    {
        return m_score_per_overtake;
    }

    protected override int ActionsPerformedThisUpdate()
    {
        return m_overtakes_this_update;
    }

    protected override float MultiplierIncrease()
    {
        return m_multiplier_increase;
    }

    protected override bool PointsScoredOverTime()
    {
        return false;
    }

    protected override bool CheckActionPerformedThisUpdate()
    {
        return m_position_this_update < m_position_last_update;
    }
}
