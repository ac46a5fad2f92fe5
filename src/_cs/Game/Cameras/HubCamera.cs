/*
 * Touch-driven orbit camera. Each frame it turns drags, two-finger twists and pinches into
 * filtered velocities for orbit, roll, dolly zoom, field-of-view zoom and panning. It clamps those
 * velocities so the camera eases into its limits, then moves the camera around Target and pushes
 * it off colliders. The flags CameraPanningEnabled and CameraZoomingEnabled reroute the one-finger
 * drag. ResetMotion and SetPosition let callers place the camera, and the stored roll angle
 * survives ResetMotion.
 */
using UnityEngine;

public class HubCamera : TouchCameraBase
{
	public Transform Target;

	/// <summary>
	/// Layers hit by the collision raycast at the end of Update; it is set in Start, so it is zero
	/// before then.
	/// </summary>
	public int CarCollisionLayerMask { get; private set; }

	public float DragRotationForce = 7;
	public float DragRotationMaxVel = 100;
	public float DragRotationTouchDamping = 0.95f;
	public float DragRotationNoTouchDamping = 0.98f;
	public float CameraMinHeight = 0.1f;

	public float VerticalRotationMaxAngle = 160;
	public float VerticalRotationClampDamping = 0.05f;
	public float VerticalRotationHeightClampDamping = 0.01f;

	public float RollRotationForce = 0.6f;
	public float RollRotationDamping = 0.7f;
	public float RollRotationMaxAngle = 30;
	public float RollRotationClampDamping = 0.05f;

	public float ZoomForce = 0.008f;
	public float ZoomDamping = 0.7f;
	public float ZoomMinColliderDist = 0.3f;
	public float ZoomMinTargetDist = 0.5f;
	public float ZoomMaxTargetDist = 14;
	public float ZoomClampDamping = 0.05f;

	public float FovZoomForce = 1;
	public float FovZoomDamping = 0.8f;
	public float FovZoomClampDamping = 0.05f;
	public float FovZoomMin = 3;
	public float FovZoomMax = 40;

	public float PanningForce = 0.12f;
	public float PanningDamping = 0.7f;
	public float PanningClampDamping = 0.05f;
	public float PanningTargetRadius = 6;

	Vector2 RotationVel;
	float RollRotationVel;
	/// <summary>
	/// Accumulated roll in degrees, reapplied as an absolute twist after each LookAt; the roll
	/// clamp in Update keeps it softly within plus or minus RollRotationMaxAngle.
	/// </summary>
	public float RollRotationAng;
	float ZoomVel, FovZoomVel;
	Vector3 PanningVel;
	bool m_update;

	protected override void Start()
	{
		base.Start();

		CarCollisionLayerMask = RaycastMask.GetIncludeMask(eLayers.RenderToDepthProxy);
	}

	protected override void Update()
	{
		base.Update();

		if (Camera != null) {
			if (m_update)
				return;

			// Inputs

			var input_drag = GetTouchDrag();
			float input_roll = 0, input_zoom = 0;

			// Two-finger roll and pinch apply only when the drag is not rerouted to panning or FOV
			// zoom, and only when both fingers appear in last frame's touches, matched by
			// fingerId; otherwise both inputs stay zero.
			if (ControlsEnabled && ControlsPermittedOnScreen && !CameraPanningEnabled && !CameraZoomingEnabled) {
				if (FilteredTouches.Count == 2) {
					var touch1 = FilteredTouches[0];
					var touch2 = FilteredTouches[1];

					// Find last touches
					int idx1 = GlobalTouchInput.LastTouches.FindIndex(t => t.fingerId == touch1.fingerId);
					int idx2 = GlobalTouchInput.LastTouches.FindIndex(t => t.fingerId == touch2.fingerId);

					if (idx1 != -1 && idx2 != -1) {
						var last_touch1 = GlobalTouchInput.LastTouches[idx1];
						var last_touch2 = GlobalTouchInput.LastTouches[idx2];

						// Roll

						{
							var delta = touch2.position - touch1.position;
							var angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;

							var last_delta = last_touch2.position - last_touch1.position;
							var last_angle = Mathf.Atan2(last_delta.y, last_delta.x) * Mathf.Rad2Deg;

							// Change in the angle of the finger-to-finger line, wrapped into
							// [-180, 180): a last angle of 170 and a current angle of -170 give
							// 340, which wraps to -20. Dividing by deltaTime turns the per-frame
							// change into degrees per second.
							input_roll = last_angle - angle;
							if (input_roll >= 180)
								input_roll -= 360;
							else if (input_roll < -180)
								input_roll += 360;

							input_roll *= RollRotationForce;
							input_roll /= Time.deltaTime;
						}

						// Zoom

						{
							float dist = (touch2.position - touch1.position).magnitude;
							float last_dist = (last_touch2.position - last_touch1.position).magnitude;
							// Growth in finger spacing, scaled by screen density and turned into a
							// per-second rate; spreading the fingers gives a positive value, which
							// moves the camera forward.
							input_zoom = (dist - last_dist) * ZoomForce * PPIScale / Time.deltaTime;
						}
					}
				}
			}

			// Keys 6 and 7 route the horizontal drag to zoom or roll and zero the drag, so the
			// camera does not also orbit.
			if (Input.GetKey(KeyCode.Alpha6)) {
				input_zoom = input_drag.x * 0.5f;
				input_drag.Set(0, 0);
			}
			if (Input.GetKey(KeyCode.Alpha7)) {
				input_roll = input_drag.x;
				input_drag.Set(0, 0);
			}

			// Update

			{
				// Each velocity here is a low-pass filter, new = old * d + input * (1 - d); a d of
				// 0.7 keeps 70% of the old velocity per step, and the rest moves toward the input.
				var damping = GetTimeAdjustedFilterDamping(RollRotationDamping);
				RollRotationVel = RollRotationVel * damping + input_roll * (1 - damping);
			}
			{
				var damping = GetTimeAdjustedFilterDamping(ZoomDamping);
				ZoomVel = ZoomVel * damping + input_zoom * (1 - damping);
			}
			{
				var input_fov_zoom = 0f;
				if (CameraZoomingEnabled) {
					input_fov_zoom = -input_drag.x + input_drag.y;
				}
				var damping = GetTimeAdjustedFilterDamping(FovZoomDamping);
				FovZoomVel = FovZoomVel * damping + input_fov_zoom * FovZoomForce * (1 - damping);
			}
			if ((!CameraPanningEnabled && !CameraZoomingEnabled) && (input_drag.x != 0 || input_drag.y != 0)) {
				var damping = GetTimeAdjustedFilterDamping(DragRotationTouchDamping);
				RotationVel.x = RotationVel.x * damping + input_drag.x * DragRotationForce * (1 - damping);
				RotationVel.y = RotationVel.y * damping + input_drag.y * DragRotationForce * (1 - damping);
			} else {
				// With no orbit drag the rotation only decays, so a released swipe keeps turning
				// and slows down.
				var damping = GetTimeAdjustedFilterDamping(DragRotationNoTouchDamping);
				RotationVel.x = RotationVel.x * damping;
				RotationVel.y = RotationVel.y * damping;
			}
			{
				var input = Vector3.zero;
				if (CameraPanningEnabled) {
					// With three fingers down in panning mode, vertical drag moves along the view
					// axis instead of sideways and up.
					if (GlobalTouchInput.Touches.Count == 3) {
						input.z = input_drag.y;
					} else {
						input.x = input_drag.x;
						input.y = input_drag.y;
					}
				}

				var damping = GetTimeAdjustedFilterDamping(PanningDamping);
				// Horizontal pan is negated, so the camera and target move against the drag's x
				// direction.
				PanningVel.x = PanningVel.x * damping - input.x * PanningForce * (1 - damping);
				PanningVel.y = PanningVel.y * damping + input.y * PanningForce * (1 - damping);
				PanningVel.z = PanningVel.z * damping + input.z * PanningForce * (1 - damping);
			}

			// Adjust by limits

			var pos = Camera.transform.position;
			var forward = Camera.transform.forward;

			RotationVel.x = Mathf.Clamp(RotationVel.x, -DragRotationMaxVel, DragRotationMaxVel);
			RotationVel.y = Mathf.Clamp(RotationVel.y, -DragRotationMaxVel, DragRotationMaxVel);
			// Soft limits: each clamp lets a velocity be at most the remaining room divided by a
			// clamp damping, so motion slows as a limit nears. Below CameraMinHeight the camera is
			// lifted back and may only rise.
			if (pos.y < CameraMinHeight) {
				pos.y = CameraMinHeight;
				RotationVel.y = Mathf.Max(RotationVel.y, 0);
				PanningVel.y = Mathf.Max(PanningVel.y, 0);
			} else {
				// Example: at height 1.1 with CameraMinHeight 0.1 and
				// VerticalRotationHeightClampDamping 0.01, the orbit may descend at no more than
				// (0.1 - 1.1) / 0.01 = -100 degrees per second.
				RotationVel.y = Mathf.Max(RotationVel.y, (CameraMinHeight - pos.y) / VerticalRotationHeightClampDamping);
				PanningVel.y = Mathf.Max(PanningVel.y, (CameraMinHeight - pos.y) / PanningClampDamping);
			}
			{
				// Tilt is 0 looking straight up and 180 straight down. Positive RotationVel.y
				// raises the camera and tilts it down, so at a tilt of 150 with the defaults it is
				// capped at (160 - 150) / 0.05 = 200.
				float tilt = Mathf.Acos(forward.y) * Mathf.Rad2Deg;
				RotationVel.y = Mathf.Min(RotationVel.y, (VerticalRotationMaxAngle - tilt) / VerticalRotationClampDamping);
			}

			RollRotationVel = Mathf.Clamp(RollRotationVel, (-RollRotationMaxAngle - RollRotationAng) / RollRotationClampDamping, (RollRotationMaxAngle - RollRotationAng) / RollRotationClampDamping);
			float dd = (Target.transform.position - Camera.transform.position).magnitude;
			// Positive ZoomVel moves toward the target: at distance 10 with the defaults it ranges
			// from (10 - 14) / 0.05 = -80 to (10 - 0.5) / 0.05 = 190.
			ZoomVel = Mathf.Clamp(ZoomVel, (dd - ZoomMaxTargetDist) / ZoomClampDamping, (dd - ZoomMinTargetDist) / ZoomClampDamping);
			FovZoomVel = Mathf.Clamp(FovZoomVel, (FovZoomMin - Camera.fieldOfView) / FovZoomClampDamping, (FovZoomMax - Camera.fieldOfView) / FovZoomClampDamping);

			// Apply

			Camera.transform.position = pos;

			// Target and camera get the same pan offset, so panning keeps their spacing and
			// relative orientation.
			Target.transform.position += Camera.transform.right * PanningVel.x * Time.deltaTime;
			Target.transform.position += Camera.transform.up * PanningVel.y * Time.deltaTime;
			Target.transform.position += Camera.transform.forward * PanningVel.z * Time.deltaTime;

			Camera.transform.position += Camera.transform.right * PanningVel.x * Time.deltaTime;
			Camera.transform.position += Camera.transform.up * PanningVel.y * Time.deltaTime;
			Camera.transform.position += Camera.transform.forward * PanningVel.z * Time.deltaTime;

			// LookAt rebuilds the rotation each frame, roll included, so yaw about world up and
			// pitch about the camera's right are applied afresh, followed by the whole stored roll
			// angle rather than a delta.
			Camera.transform.LookAt(Target.transform.position);
			Camera.transform.RotateAround(Target.transform.position, Vector3.up, RotationVel.x * Time.deltaTime);
			Camera.transform.RotateAround(Target.transform.position, Camera.transform.right, RotationVel.y * Time.deltaTime);

			RollRotationAng += RollRotationVel * Time.deltaTime;
			Camera.transform.RotateAround(Target.transform.position, Camera.transform.forward, RollRotationAng);

			Camera.transform.position += Camera.transform.forward * ZoomVel * Time.deltaTime;

			Camera.fieldOfView += FovZoomVel * Time.deltaTime;

			{
				// Check collisions
				const float RayBackOffset = 1f;
				// The ray starts RayBackOffset behind the camera, so a collider the camera already
				// overlaps is still hit. A hit within ZoomMinColliderDist pushes the camera back
				// to that gap and stops further forward zoom.
				var cameraRay = new Ray(Camera.transform.position - Camera.transform.forward * RayBackOffset, Camera.transform.forward);
				RaycastHit raycastHit;
				if (Physics.Raycast(cameraRay, out raycastHit, 10, CarCollisionLayerMask)) {
					if (raycastHit.distance < RayBackOffset + ZoomMinColliderDist) {
						Camera.transform.position = raycastHit.point - Camera.transform.forward * ZoomMinColliderDist;
						ZoomVel = Mathf.Min(ZoomVel, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Stops all motion but keeps RollRotationAng, so the current roll stays in place.
	/// </summary>
	public void ResetMotion()
	{
		RotationVel = Vector3.zero;
		RollRotationVel = 0;
		ZoomVel = 0;
		FovZoomVel = 0;
		PanningVel = Vector3.zero;
	}

	/// <summary>
	/// Places and aims the camera and sets its roll; velocities are kept, so motion in progress
	/// continues from the new spot.
	/// </summary>
	public void SetPosition(Vector3 position, float roll)
	{
		Camera.transform.position = position;
		Camera.transform.LookAt(Target.transform.position);
		RollRotationAng = roll;
	}
}
