/*
 * Reports drafting when another car's body collider lies within the drafting distance and inside a
 * cone around this car's forward direction, tested each update with an overlap sphere on the
 * CarBody layer. The first collider that passes both tests ends the search.
 */
using UnityEngine;

public class CarSkillActionTrackerDrafting : CarSkillActionTrackerOverTime
{
    /// <summary>
    /// Overlap results beyond this many are dropped, so only the first 16 colliders found are
    /// tested.
    /// </summary>
    private const int kMaxNumCarHitColliders = 16;

    private float m_drafting_distance;
    private float m_drafting_angle_radians;

    private int m_car_body_layer_id;
    private Collider[] m_car_hit_colliders = new Collider[kMaxNumCarHitColliders];
    
    public CarSkillActionTrackerDrafting(CarController car_controller, float score_per_second, float time_active_to_increase_multiplier, float multiplier_increase, float drafting_distance, float drafting_angle_degrees) :
    base(car_controller, score_per_second, time_active_to_increase_multiplier, multiplier_increase)
    {
        m_drafting_distance = drafting_distance;
        m_drafting_angle_radians = Mathf.Deg2Rad * drafting_angle_degrees;

        // Holds a bit mask for the layer, as OverlapSphereNonAlloc expects, not the layer index.
        m_car_body_layer_id = 1 << LayerMask.NameToLayer("CarBody");
    }

    protected override bool CheckActionPerformedThisUpdate()
    {
        int car_hit_colliders_num = Physics.OverlapSphereNonAlloc(m_car_controller.transform.position, m_drafting_distance, m_car_hit_colliders, m_car_body_layer_id);
        if (car_hit_colliders_num > 0)
        {
            for (int i = 0; i < car_hit_colliders_num; ++i)
            {
                // Colliders whose root object is this car's own object belong to this car and are
                // skipped.
                Collider hit_collider = m_car_hit_colliders[i];

                //Make sure we didn't find our own collider.
                if (hit_collider.transform.root.gameObject != m_car_controller.gameObject)
                {
                    Vector3 forward_dir = m_car_controller.transform.TransformDirection(Vector3.forward);
                    // Direction uses the collider's transform position, height difference
                    // included.
                    Vector3 dir_to_collider = (hit_collider.transform.position - m_car_controller.transform.position).normalized;

                    // A negative cosine means the other car is behind, so it never counts even if
                    // the cone angle is set above 90 degrees.
                    float cos = Vector3.Dot(forward_dir, dir_to_collider);

                    //Only consider cars in front of us (positive cosine).
                    if (cos >= 0.0f)
                    {
                        float angle = Mathf.Acos(cos);
                        // E.g. 15 degrees is about 0.26 rad; a car dead ahead has cosine 1 and
                        // angle 0, so it counts.
                        if (angle <= m_drafting_angle_radians)
                        {
                            //We found a car in front of us and so we will claim our drafts!
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }
}
