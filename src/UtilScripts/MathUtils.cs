using UnityEngine;

/// <summary>
/// Math utilities.
/// </summary>
public static class MathUtils {

    /// <summary>
    /// Metres-per second to mile-per-hour.
    /// </summary>
    public static float MS2MPH = 2.2369363f;

    /// <summary>
    /// Mile-per-hour to metres-per second.
    /// </summary>
    public static float MPH2MS = 1.0f / MS2MPH;

    /// <summary>
    /// Linear interpolation that does not clamp the output.
    /// </summary>
    public static float UnlimitedLerp(float from, float to, float t)
    {
        // A t outside 0..1 extrapolates; e.g. from 0 to 10 with t = 1.5 gives 15.
        return from + (to - from) * t;
    }

    /// <summary>
    /// This function adds or subtracts 360.0 degrees from the value of the 'angleToUpdate'
    /// parameter so that it is within 180 degrees of the 'targetAngle' parameter.
    /// </summary>
    /// <returns>The modified value of the 'angleToUpdate' parameter.</returns>
    public static float EnsureAngleWithin180Degrees(float angleToUpdate, float targetAngle)
    {
        // Only one 360 shift is applied. For example, update 10 with target 350 gives 370, but
        // inputs more than 540 apart stay more than 180 apart.
        if (targetAngle - angleToUpdate > 180.0f)
            return angleToUpdate + 360.0f;
        if (targetAngle - angleToUpdate < -180.0f)
            return angleToUpdate - 360.0f;
        return angleToUpdate;
    }

    /// <summary>
    /// Similar to EnsureAngleWithin180Degrees above, but this is used to 
    /// process spline distances when looking up the target spline distance.
    /// This "normalizes" the looked-up distance to ensure it the shortest
    /// distance to the target, by taking into account the looped nature of
    /// the spline, and whether shorter distance is actual clockwise or
    /// counter-clockwise around the spline
    /// </summary>
    public static float NormaliseSplineDistance(float distanceToUpdate, float targetDistance, float splineLength)
    {
        float halfSplineDist = splineLength * 0.5f;

        // For example, with length 100, update 5 and target 95 give 105, so the gap becomes 10
        // instead of 90.
        if (targetDistance - distanceToUpdate > halfSplineDist)
            return distanceToUpdate + splineLength;
        else
        if (targetDistance - distanceToUpdate < -halfSplineDist)
            return distanceToUpdate - splineLength;
        else
            return distanceToUpdate;
    }

    /// <summary>
    /// Returns a planes normal and distance in Vector4 format.
    /// </summary>
    public static Vector4 PlaneToVector4(Plane p)
    {
        Vector3 normal = p.normal;
        return new Vector4(normal.x, p.normal.y, p.normal.z, p.distance);
    }

    /// <summary>
    /// Returns a planes normal and distance from a normal and a point on the plane in Vector4 format.
    /// </summary>
    public static Vector4 PlaneToVector4(Vector3 normal, Vector3 point)
    {
        // w = -dot(point, normal), so dot(normal, x) + w = 0 for every point x on the plane.
        return new Vector4(normal.x, normal.y, normal.z, Vector3.Dot(-point, normal));
    }

    /// <summary>
    /// Returns the next power of two whilst ensuring the returned value is
    /// strictly already or would be larger after power of two conversion.
    /// </summary>
    public static int NextPowerOf2(int val)
    {
        // ClosestPowerOfTwo can round down, so this doubles in that case. For example, 80 -> 64 ->
        // 128, 100 -> 128, and 64 stays 64.
        int pow = Mathf.ClosestPowerOfTwo(val);
        if (pow < val)
            pow *= 2;
        return pow;
    }
}
