/*
 * Grades the race start once per race. On the first update where the car is racing, its current
 * revs are checked against the car's start data to choose the perfect, good or bad score and
 * multiplier increase. UpdateTrackerInternal stores that choice in two fields, and
 * PointsScoredPerAction and MultiplierIncrease return it. ActionsPerformedThisUpdate always
 * reports one action, and PointsScoredOverTime reports false.
 */
using UnityEngine;

public class CarSkillActionTrackerRaceStart : CarSkillActionTracker
{
    public CarSkillActionTrackerRaceStart(CarController car_controller, float perfect_start_score, float perfect_start_multiplier_increase, float good_start_score, float good_start_multiplier_increase, float bad_start_score, float bad_start_multiplier_increase)
        : base(car_controller)
    {
        m_perfect_start_score = perfect_start_score;
        m_perfect_start_multiplier_increase = perfect_start_multiplier_increase;
        m_good_start_score = good_start_score;
        m_good_start_multiplier_increase = good_start_multiplier_increase;
        m_bad_start_score = bad_start_score;
        m_bad_start_multiplier_increase = bad_start_multiplier_increase;
        m_start_score = 0;
        m_start_multiplier = 0;
        m_had_first_in_race_update = false;
    }

    protected override bool UpdateTrackerInternal()
    {
        // The check runs before the flag is set below, so it can be true in at most one update.
        // Every later call returns false.
        bool bActionPerformedThisUpdate = CheckActionPerformedThisUpdate();
        if (bActionPerformedThisUpdate)
        {
            m_had_first_in_race_update = true;
            // This is set whenever the start fires, even when the chosen multiplier increase is 0.
            m_multiplier_increase_this_update = true;
            CarData.CarStartData car_start_data = m_car_controller.CarStartData;
            // With no start data the flag is still set, so the start is consumed and score and
            // multiplier stay at their constructor value of 0.
            if (car_start_data != null)
            {
                // Perfect is tested first, so revs that fall in both the perfect and good ranges
                // score as perfect.
                if (car_start_data.InPerfectRange(m_car_controller.CurrentRevs) )
                {
                    m_start_score = m_perfect_start_score;
                    m_start_multiplier = m_perfect_start_multiplier_increase;
                }
                else if (car_start_data.InGoodRange(m_car_controller.CurrentRevs))
                {
                    m_start_score = m_good_start_score;
                    m_start_multiplier = m_good_start_multiplier_increase;
                }
                else
                {
                    m_start_score = m_bad_start_score;
                    m_start_multiplier = m_bad_start_multiplier_increase;
                }
            }
        }
        return bActionPerformedThisUpdate;
    }

    protected override float PointsScoredPerAction()
    {
        return m_start_score;
    }

    protected override int ActionsPerformedThisUpdate()
    {
        // A start counts as a single action. The score comes from PointsScoredPerAction rather
        // than from a count.
        return 1;
    }

    protected override float MultiplierIncrease()
    {
        return m_start_multiplier;
    }

    protected override bool PointsScoredOverTime()
    {
        return false;
    }

    protected override bool CheckActionPerformedThisUpdate()
    {
        // This is true only while no start has been graded and the race state is Racing, so the
        // grading happens on the first racing update.
        return (!m_had_first_in_race_update && m_car_controller.RaceState == CarController.eRaceState.Racing);
    }

    private float m_perfect_start_score;
    private float m_perfect_start_multiplier_increase;
    private float m_good_start_score;
    private float m_good_start_multiplier_increase;
    private float m_bad_start_score;
    private float m_bad_start_multiplier_increase;
    private float m_start_score;
    private float m_start_multiplier;
    private bool m_had_first_in_race_update;
}
