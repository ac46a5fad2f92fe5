/*
 * Turns a car's position against a spline into a steering value, as a fraction of full lock, for
 * CarController.UpdateWheelForces. The base class caches the controller in Awake and offers two
 * helpers: one steers toward a point ahead on the spline shifted sideways, the other matches the
 * controller's current spline angle. The AI subclass eases its sideways offset each physics step
 * toward a racing-line target, then steers toward that point at its fixed throttle.
 */
using UnityEngine;

public class CarInputs : MonoBehaviour
{
	protected CarController Controller;

	private void Awake()
	{
		Controller = GetComponent<CarController>();
	}

	protected float GetSplineSteerAngle(float splineOffset)
	{
		// The target lies SplineSteerLookAhead beyond the car's current spline distance; that
		// distance is converted to the spline's TF parameter and then to a segment plus local t.
		float forwardLookDist = Controller.CurrentSplineDist + Controller.GlobalParams.SplineSteerLookAhead;;
        float t;
        CurvySplineSegment segment = Controller.Spline.TFToSegment(Controller.Spline.DistanceToTF(forwardLookDist), out t);
        Vector3   segmentTangent = segment.GetTangentFast(t);
        // (z, 0, -x) is the tangent turned a quarter turn about Y to the right, e.g. forward
        // (0,0,1) gives (1,0,0), so a positive offset moves the target to the right.
        Vector3 segmentRightNormal = new Vector3(segmentTangent.z, 0.0f, -segmentTangent.x);
        Vector3 forwardLookPoint = segment.InterpolateFast(t) + (segmentRightNormal * splineOffset);

		float forwardPointAngle;
		// Atan2(x, z) gives yaw in degrees measured from +Z toward +X, the same convention as the
		// look direction below.
		forwardPointAngle = Mathf.Atan2(transform.forward.x, transform.forward.z) * Mathf.Rad2Deg;

		Vector3 lookDir = forwardLookPoint - transform.position;
		float desiredAngle = Mathf.Atan2(lookDir.x, lookDir.z) * Mathf.Rad2Deg;

		float relAngle = desiredAngle - forwardPointAngle;
		// Wraps the difference into -180..180 so the car turns the short way; desired 170 and
		// heading -170 give 340, which becomes -20.
		if (relAngle > 180)
			relAngle -= 360;
		else if (relAngle < -180)
			relAngle += 360;

		// Not clamped here: a 60 degree error with a 30 degree MaxSteerAngle returns 2.
		float steerAngle = relAngle / Controller.MaxSteerAngle;

		return steerAngle;
	}

	protected float GetSplineSteerAngle()
	{
		float forwardPointAngle;
		forwardPointAngle = Mathf.Atan2(transform.forward.x, transform.forward.z) * Mathf.Rad2Deg;

		// Same wrap and scaling, but against the controller's CurrentSplineAngle instead of a
		// computed look-ahead point.
		float relAngle = Controller.CurrentSplineAngle - forwardPointAngle;
		if (relAngle > 180)
			relAngle -= 360;
		else if (relAngle < -180)
			relAngle += 360;

		float steerAngle = relAngle / Controller.MaxSteerAngle;

		return steerAngle;
	}
}

public class CarInputsAI : CarInputs
{
	private float SplineOffset;
	private float MaxSplineOffset;
	private float MaxThrottle;

	public void Init(float startOffset, float roadWidth, float maxThrottle)
	{
		SplineOffset = startOffset;
		// Keeps 2 units from each edge; a 10-wide road gives an offset range of plus or minus 3.
		MaxSplineOffset = (roadWidth / 2) - 2.0f;
		MaxThrottle = maxThrottle;
		Reset();
	}

	public void Reset()
	{
	}

	private void FixedUpdate()
	{
		float relAngle = 0f;

		// With both weightings zero the target stays 0 and the offset eases back toward the centre
		// line.
		if (Controller.Event.RacingLineInsideWeighting != 0f || Controller.Event.RacingLineOutsideWeighting != 0f)
		{
			float inRelAngle = Controller.GetRelativeSplineAngle(Controller.Event.RacingLineInsideLookAhead);
			// A bend of 5 degrees or more at the inside look-ahead pulls the target toward it;
			// otherwise the outside look-ahead angle, negated, pushes the target to the opposite
			// side.
			if (Mathf.Abs(inRelAngle) >= 5.0f)
			{
				relAngle = inRelAngle * Controller.Event.RacingLineInsideWeighting;
			}
			else
			{
				relAngle = -Controller.GetRelativeSplineAngle(Controller.Event.RacingLineOutsideLookAhead) * Controller.Event.RacingLineOutsideWeighting;
			}
		}
		float clampedrelangle = Mathf.Clamp(relAngle, -MaxSplineOffset, MaxSplineOffset);
		// Each step moves the offset Damping * deltaTime of the way to the target: damping 2, step
		// 0.02 s and target 3 move an offset of 0 to 0.12.
		SplineOffset += ((clampedrelangle - SplineOffset) * Controller.Event.RacingLineDamping * Time.deltaTime);

        float steerAngle = GetSplineSteerAngle(SplineOffset);

		Controller.UpdateWheelForces(steerAngle, MaxThrottle);
	}
}
