// Stand-in for CurvySpline of the Curvy spline plug-in (third-party, not here): a Catmull-Rom spline through
// its control points, the CurvySplineSegment components on its children in order, closed into a loop when
// Closed is set. TF runs from 0 to 1 along the whole spline, each segment an equal share of it; distances
// are measured along the curve. RefreshImmediately reads the control points and their positions and
// measures the segments.
using System.Collections.Generic;
using UnityEngine;

public class CurvySpline : MonoBehaviour
{
    public bool Closed;

    readonly List<CurvySplineSegment> m_points = new List<CurvySplineSegment>();
    readonly List<Vector3> m_positions = new List<Vector3>();

    public float Length { get; private set; }

    int SegmentCount { get { return Closed ? m_points.Count : Mathf.Max(m_points.Count - 1, 0); } }

    public void RefreshImmediately()
    {
        m_points.Clear();
        m_positions.Clear();
        foreach (Transform child in transform)
        {
            CurvySplineSegment point = child.GetComponent<CurvySplineSegment>();
            if (point != null)
            {
                m_points.Add(point);
                m_positions.Add(child.position);
            }
        }
        Length = 0f;
        for (int i = 0; i < m_points.Count; i++)
        {
            m_points[i].Refresh(this, i, Length, i < SegmentCount);
            Length += m_points[i].Length;
        }
    }

    // The control point at an index, wrapped round a closed spline and held at the ends of an open one.
    internal CurvySplineSegment Point(int index)
    {
        int count = m_points.Count;
        if (index < 0 || index >= count)
        {
            return Closed ? m_points[(index % count + count) % count] : (index >= count ? m_points[count - 1] : null);
        }
        return m_points[index];
    }

    internal Vector3 Position(int index)
    {
        int count = m_positions.Count;
        return m_positions[Closed ? (index % count + count) % count : Mathf.Clamp(index, 0, count - 1)];
    }

    public CurvySplineSegment TFToSegment(float tf)
    {
        float localF;
        return TFToSegment(tf, out localF);
    }

    public CurvySplineSegment TFToSegment(float tf, out float localF)
    {
        tf = Closed ? Mathf.Repeat(tf, 1f) : Mathf.Clamp01(tf);
        float f = tf * SegmentCount;
        int index = Mathf.Min((int)f, SegmentCount - 1);
        localF = f - index;
        return m_points[index];
    }

    public float DistanceToTF(float distance)
    {
        distance = Closed ? Mathf.Repeat(distance, Length) : Mathf.Clamp(distance, 0f, Length);
        int index = 0;
        while (index < SegmentCount - 1 && distance > m_points[index].Distance + m_points[index].Length)
        {
            index++;
        }
        return (index + m_points[index].DistanceToLocalF(distance - m_points[index].Distance)) / SegmentCount;
    }

    public float TFToDistance(float tf)
    {
        float localF;
        CurvySplineSegment segment = TFToSegment(tf, out localF);
        return segment.Distance + segment.LocalFToDistance(localF);
    }

    public Vector3 InterpolateFast(float tf)
    {
        float localF;
        return TFToSegment(tf, out localF).InterpolateFast(localF);
    }

    public Quaternion GetOrientationFast(float tf)
    {
        float localF;
        return Quaternion.LookRotation(TFToSegment(tf, out localF).GetTangentFast(localF), Vector3.up);
    }

    public Vector3 GetTangentByDistance(float distance)
    {
        float localF;
        return TFToSegment(DistanceToTF(distance), out localF).GetTangentFast(localF);
    }

    // The TF of the point nearest to a position on the given segments (null entries are skipped).
    public float GetNearestPointTFExt(Vector3 position, CurvySplineSegment[] segments)
    {
        float bestTF = 0f;
        float bestDistance = float.MaxValue;
        foreach (CurvySplineSegment segment in segments)
        {
            if (segment == null || segment.Length <= 0f)
            {
                continue;
            }
            float localF = segment.NearestLocalF(position);
            float distance = (segment.InterpolateFast(localF) - position).sqrMagnitude;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                bestTF = (segment.Index + localF) / SegmentCount;
            }
        }
        return bestTF;
    }
}
