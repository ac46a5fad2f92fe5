/*
 * Moves a map camera by touch: drags pan it, and two-finger pinches zoom it along its view
 * direction. Each frame the base class filters touches, then drag and pinch inputs feed two
 * smoothed velocities, one for panning and one for zoom, whose damping is adjusted for frame time.
 * Panning moves a tracked look-at point that is kept inside DragPanningBounds, and the camera
 * follows that point only while it is inside. Zoom speed is clamped so the camera's distance to
 * the point is pushed back toward the minimum-to-maximum range. SetLookAtPoint places both the
 * camera and the point at the closest zoom.
 */
using UnityEngine;

public class WorldMapCamera : TouchCameraBase
{
    public float ZoomForce = 0.08f;
    public float ZoomDamping = 0.65f;
    public float ZoomMinTargetDist = 65f;
    public float ZoomMaxTargetDist = 110f;
    public float ZoomClampDamping = 0.05f;
    public float DragPanningForce = 5.5f;
    public float DragPanningDamping = 0.95f;

    public Bounds DragPanningBounds;
    /// <summary>
    /// Is 0 at ZoomMinTargetDist and 1 at ZoomMaxTargetDist, clamped to that range. It is refreshed
    /// each Update from the camera's current distance.
    /// </summary>
    public float ZoomTargetDistNormalised
    {
        get;
        private set;
    }

    float ZoomVel;
    float ZoomTargetDist;
    Vector3 PanningVel;
    Vector3 LookAtPoint;

    /// <summary>
    /// Stops any coasting; the look-at point and the camera position stay where they are.
    /// </summary>
    public void ResetMotion()
    {
        ZoomVel = 0f;
        PanningVel = Vector3.zero;
    }

    public void SetLookAtPoint(Vector3 lookAtPoint)
    {
        Camera.transform.position = lookAtPoint;
        Camera.transform.position -= Camera.transform.forward * ZoomMinTargetDist;
        ZoomTargetDist = ZoomMinTargetDist;
        ZoomTargetDistNormalised = 0f;
        LookAtPoint = lookAtPoint;
    }
	
    protected override void Update()
    {
        base.Update();
        
        if (Camera != null)
        {
            Vector2 drag = GetTouchDrag();

            float zoom = 0f;

            if (ControlsEnabled && ControlsPermittedOnScreen)
            {
                // For pinch zoom, the change in finger spacing since the previous frame, divided
                // by frame time, becomes a zoom speed. If either finger is missing from the last
                // frame's touches, zoom is skipped for this frame.
                if (FilteredTouches.Count == 2)
                {
                    MutableTouch touch_a = FilteredTouches[0];
                    MutableTouch touch_b = FilteredTouches[1];

                    int last_a_idx = GlobalTouchInput.LastTouches.FindIndex((MutableTouch t) => { return t.fingerId == touch_a.fingerId; });
                    int last_b_idx = GlobalTouchInput.LastTouches.FindIndex((MutableTouch t) => { return t.fingerId == touch_b.fingerId; });
                    if (last_a_idx != -1 && last_b_idx != -1)
                    {
                        MutableTouch last_a = GlobalTouchInput.LastTouches[last_a_idx];
                        MutableTouch last_b = GlobalTouchInput.LastTouches[last_b_idx];
                        
                        float distance = (touch_b.position - touch_a.position).magnitude;
                        float lastDistance = (last_b.position - last_a.position).magnitude;

                        zoom = (distance - lastDistance) * ZoomForce * PPIScale / Time.deltaTime;
                    }
                }
            }

            // Holding the 6 key turns horizontal drag into zoom and cancels panning for this
            // frame.
            if (Input.GetKey(KeyCode.Alpha6))
            {
                zoom = drag.x * ZoomForce * PPIScale / Time.deltaTime;
                drag.x = drag.y = 0;
            }

            Vector3 basePos = Camera.transform.position;

            float timeAdjustedPanningDamping = GetTimeAdjustedFilterDamping(DragPanningDamping);
            if (drag.x != 0 || drag.y != 0)
            {
                // Each axis is a low-pass filter: the old velocity decays by the damping factor,
                // and the drag times DragPanningForce fills the remaining share. Screen x is
                // negated into world x, and screen y goes to world z.
                PanningVel.x = PanningVel.x * timeAdjustedPanningDamping - drag.x * DragPanningForce * (1f - timeAdjustedPanningDamping);
                PanningVel.z = PanningVel.z * timeAdjustedPanningDamping + drag.y * DragPanningForce * (1f - timeAdjustedPanningDamping);
            }
            else
            {
                PanningVel.x = PanningVel.x * timeAdjustedPanningDamping;
                PanningVel.z = PanningVel.z * timeAdjustedPanningDamping;
            }
            
            float timeAdjustedZoomDamping = GetTimeAdjustedFilterDamping(ZoomDamping);
            ZoomVel = ZoomVel * timeAdjustedZoomDamping + zoom * (1f - timeAdjustedZoomDamping);
            
            // Height above the look-at point and the camera pitch give the horizontal distance,
            // and their hypotenuse is the distance along the view ray. At a height of 60 and a
            // pitch of 45 degrees, distForward is 60 and ZoomTargetDist is about 84.85.
            float distToLookAtPoint = basePos.y - LookAtPoint.y;

            Vector3 camEuler = Camera.transform.eulerAngles;
            float distForward = distToLookAtPoint / Mathf.Tan(camEuler.x * Mathf.Deg2Rad);
	
            ZoomTargetDist = Mathf.Sqrt(distToLookAtPoint * distToLookAtPoint + distForward * distForward);
            // Clamps speed along the forward axis: at the minimum distance the highest allowed
            // speed is 0, and beyond the maximum the lower limit turns positive and pushes the
            // camera back in. At 84.85 with the default values, the range is about -503 to 397.
            ZoomVel = Mathf.Clamp(ZoomVel, (ZoomTargetDist - ZoomMaxTargetDist) / ZoomClampDamping, (ZoomTargetDist - ZoomMinTargetDist) / ZoomClampDamping);

            ZoomTargetDistNormalised = Mathf.Clamp01((ZoomTargetDist - ZoomMinTargetDist) / (ZoomMaxTargetDist - ZoomMinTargetDist));
	
            // The look-at point moves first. If it reaches or passes a bound, it is clamped and
            // the camera does not move on that axis this frame, so the camera stays in step with
            // the point. The z axis below works the same way.
            LookAtPoint += Vector3.right * PanningVel.x * Time.deltaTime;
            if (LookAtPoint.x <= DragPanningBounds.min.x || LookAtPoint.x >= DragPanningBounds.max.x)
            {
                LookAtPoint.x = Mathf.Clamp(LookAtPoint.x, DragPanningBounds.min.x, DragPanningBounds.max.x);
            }
            else
            {
                basePos += Vector3.right * PanningVel.x * Time.deltaTime;
            }
			
            LookAtPoint += Vector3.forward * PanningVel.z * Time.deltaTime;
            if (LookAtPoint.z <= DragPanningBounds.min.z || LookAtPoint.z >= DragPanningBounds.max.z)
            {
                LookAtPoint.z = Mathf.Clamp(LookAtPoint.z, DragPanningBounds.min.z, DragPanningBounds.max.z);
            }
            else
            {
                basePos += Vector3.forward * PanningVel.z * Time.deltaTime;
            }
            
            // Positive ZoomVel moves the camera forward, closer to the look-at point.
            basePos += Camera.transform.forward * ZoomVel * Time.deltaTime;
            Camera.transform.position = basePos;
        }
    }
}
