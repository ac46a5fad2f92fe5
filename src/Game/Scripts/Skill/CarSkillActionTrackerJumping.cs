/*
 * Scores time in the air, counting the action as performed in each update where none of the car's
 * wheels is on the ground.
 */
using UnityEngine;

public class CarSkillActionTrackerJumping : CarSkillActionTrackerOverTime
{
    public CarSkillActionTrackerJumping(CarController car_controller, float score_per_second, float time_active_to_increase_multiplier, float multiplier_increase) :
    base(car_controller, score_per_second, time_active_to_increase_multiplier, multiplier_increase)
    {
    } 

    protected override bool CheckActionPerformedThisUpdate()
    {
        return m_car_controller.NumWheelsOnGround == 0;
    }
}
