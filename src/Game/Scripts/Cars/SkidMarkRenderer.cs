using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the skid marks of one wheel: where the wheel touches the ground while the car skids, a mark as
/// dark as the skid is hard, the oldest marks making way for new ones.
/// </summary>
public class SkidMarkRenderer : MonoBehaviour
{
    private const int kMaxMarks = 256;

    public struct Mark
    {
        public Vector3 Position;
        public float Intensity;
    }

    private WheelCollider m_wheel;
    private CarController m_car;
    private readonly List<Mark> m_marks = new List<Mark>();

    public void Initialise(WheelCollider wheel, CarController car)
    {
        m_wheel = wheel;
        m_car = car;
    }

    private void LateUpdate()
    {
        WheelHit hit;
        if (m_car != null && m_car.SkidmarkPressure > 0.0f && m_wheel.GetGroundHit(out hit))
        {
            if (m_marks.Count == kMaxMarks)
            {
                m_marks.RemoveAt(0);
            }
            m_marks.Add(new Mark { Position = hit.point, Intensity = m_car.SkidmarkPressure });
        }
    }
}
