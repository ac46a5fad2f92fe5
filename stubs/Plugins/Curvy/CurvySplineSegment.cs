// Stand-in for CurvySplineSegment of the Curvy spline plug-in (third-party, not here): a control point of a
// CurvySpline and the segment of Catmull-Rom curve that starts at it. Its length is measured in samples
// when the spline refreshes; the last point of an open spline starts no segment.
using UnityEngine;

public class CurvySplineSegment : MonoBehaviour
{
    const int k_samples = 16;

    CurvySpline m_spline;
    float[] m_sampleDistances = new float[k_samples + 1];

    internal int Index { get; private set; }
    internal float Distance { get; private set; }
    internal float Length { get; private set; }

    public CurvySplineSegment PreviousSegment { get { return m_spline.Point(Index - 1); } }
    public CurvySplineSegment NextSegment
    {
        get
        {
            CurvySplineSegment next = m_spline.Point(Index + 1);
            return next != null && next.Length > 0f ? next : null;
        }
    }

    internal void Refresh(CurvySpline spline, int index, float distance, bool startsSegment)
    {
        m_spline = spline;
        Index = index;
        Distance = distance;
        Length = 0f;
        if (startsSegment)
        {
            Vector3 previous = InterpolateFast(0f);
            for (int i = 1; i <= k_samples; i++)
            {
                Vector3 point = InterpolateFast((float)i / k_samples);
                Length += (point - previous).magnitude;
                m_sampleDistances[i] = Length;
                previous = point;
            }
        }
    }

    public Vector3 InterpolateFast(float localF)
    {
        Vector3 p0 = m_spline.Position(Index - 1), p1 = m_spline.Position(Index), p2 = m_spline.Position(Index + 1), p3 = m_spline.Position(Index + 2);
        float t = localF, t2 = t * t, t3 = t2 * t;
        return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
    }

    public Vector3 GetTangentFast(float localF)
    {
        Vector3 p0 = m_spline.Position(Index - 1), p1 = m_spline.Position(Index), p2 = m_spline.Position(Index + 1), p3 = m_spline.Position(Index + 2);
        float t = localF, t2 = t * t;
        Vector3 d = 0.5f * ((p2 - p0) + 2f * (2f * p0 - 5f * p1 + 4f * p2 - p3) * t + 3f * (3f * p1 - p0 - 3f * p2 + p3) * t2);
        return d.normalized;
    }

    internal float LocalFToDistance(float localF)
    {
        float f = Mathf.Clamp01(localF) * k_samples;
        int i = Mathf.Min((int)f, k_samples - 1);
        return Mathf.Lerp(m_sampleDistances[i], m_sampleDistances[i + 1], f - i);
    }

    internal float DistanceToLocalF(float distance)
    {
        int i = 0;
        while (i < k_samples - 1 && distance > m_sampleDistances[i + 1])
        {
            i++;
        }
        float span = m_sampleDistances[i + 1] - m_sampleDistances[i];
        return (i + (span > 0f ? Mathf.Clamp01((distance - m_sampleDistances[i]) / span) : 0f)) / k_samples;
    }

    // The local F of the point of this segment nearest to a position: the nearest sample, refined by halving.
    internal float NearestLocalF(Vector3 position)
    {
        float best = 0f;
        float bestDistance = float.MaxValue;
        for (int i = 0; i <= k_samples; i++)
        {
            float distance = (InterpolateFast((float)i / k_samples) - position).sqrMagnitude;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = (float)i / k_samples;
            }
        }
        for (float step = 0.5f / k_samples; step > 1e-5f; step *= 0.5f)
        {
            foreach (float f in new[] { best - step, best + step })
            {
                float distance = (InterpolateFast(Mathf.Clamp01(f)) - position).sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = Mathf.Clamp01(f);
                }
            }
        }
        return best;
    }
}
