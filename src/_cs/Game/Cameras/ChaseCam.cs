using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

/// <summary>
/// Follows the local car, plays at most one procedural noise shake at a time, and widens the FOV
/// with speed and boost.
/// </summary>
public class ChaseCam : MonoBehaviour
{
	/// <summary>
	/// State of the procedural camera shake currently playing.
	/// </summary>
	[Serializable]
	public class ActiveCameraShake {
		/// <summary>
		/// Compared by reference in InitiateCameraShake to tell whether a new request is the same
		/// kind of shake.
		/// </summary>
		public ChaseCam.CameraShakeParams m_params;
		/// <summary>
		/// Seconds left in the hold phase. The coroutine counts it down each frame, and a refresh
		/// sets it back to the full length.
		/// </summary>
		public float m_duration;
		/// <summary>
		/// Gain written to both amplitude and frequency of the noise component.
		/// </summary>
		public float m_fixed_damping;
		public ActiveCameraShake(CameraShakeParams shake_params, float duration, float fixed_damping) {
			m_params = shake_params;
			m_duration = duration;
			m_fixed_damping = fixed_damping;
		}
	}

	[Serializable]
	public class CameraShakeParams {
		public NoiseSettings m_noise_settings;
		public float m_blend_in_duration;
		public float m_blend_out_duration;
		public float m_duration;
		/// <summary>
		/// A different shake replaces the active one only when its priority is strictly higher.
		/// Equal or lower priority is dropped.
		/// </summary>
		public int m_priority;
	}

	[Serializable]
	public class OffRoadCameraShakeParams {
		public CameraShakeParams m_camera_shake_params;
		/// <summary>
		/// Threshold on grounded wheels, summed over all listed materials.
		/// </summary>
		public int m_wheels_offroad_count;
		public eFloorMaterial[] m_floor_materials;
	}

	[SerializeField] private CinemachineVirtualCamera m_camera;
	
	[SerializeField] private CameraShakeParams m_collison_shake_params;
	[SerializeField] private CameraShakeParams m_boost_shake_params;
	[SerializeField] private float m_boost_shake_time_until_full_force = 1.0f;
	[SerializeField] private CameraShakeParams m_landing_shake_params;
	[SerializeField] private OffRoadCameraShakeParams[] m_offroad_shake_params;
	[SerializeField] private float m_offroad_camera_shake_min_speed_mph = 10.0f;
	[SerializeField] private float m_offroad_camera_shake_max_speed_mph = 120.0f;
	[SerializeField] private float m_collision_camera_shake_min_mass_multiplier = 0.20f;
	[SerializeField] private float m_collision_camera_shake_max_mass_multiplier = 1.00f;
	[SerializeField] private float m_global_collision_camera_shake_multiplier = 0.2f;

	[SerializeField] private CameraShakeParams m_test_shake_params;
	[SerializeField] private bool m_test_force_active;

	[SerializeField] private string[] m_layer_names_to_ignore_on_collision;
	
	/* FOV Tweening */

	[SerializeField] private float m_fov_min = 50.0f;
	[SerializeField] private float m_fov_max = 70.0f;
	[SerializeField] private float m_fov_max_tween_speed_mph = 50.0f;
	[Range(0.0f, 1.0f)]
	[SerializeField] private float m_fov_is_boosting_tween_gain = 0.75f;
	[SerializeField] private float m_fov_default_tween_damping = 1.0f;
	[SerializeField] private float m_fov_accelerating_tween_damping = 5.0f;
	[SerializeField] private float m_fov_after_boost_tween_damping = 2.5f;

	/* FOV Tweening */


	/* CINEMACHINE CAMERA SETTINGS */
	
	/// <summary>
	/// Manual offset of the transposer component.
	/// Y and Z will be combined with the body size of the local car.
	/// </summary>
	[SerializeField] private Vector3 m_transposer_follow_offset = Vector3.zero;
	
	/// <summary>
	/// Manual offset of the composer component.
	/// Y will be combined with the body size of the local car.
	/// </summary>
	[SerializeField] private Vector3 m_composer_tracked_object_offset = Vector3.zero;

	/* CINEMACHINE CAMERA SETTINGS */

	private ActiveCameraShake m_active_camera_shake;
	private Coroutine m_camera_shake_coroutine;

	private CinemachineBasicMultiChannelPerlin m_noise_component;
	private CarController m_target;

	private bool m_in_air;

	private float m_boost_time;

	private float m_fov_tween;
	private float m_target_car_body_camera_y_offset;
	private float m_target_car_body_camera_z_offset;

	// Count of wheel colliders intersecting materials
	private int[] m_material_hit_counts = new int[8];

	// Contains all bits for layers ignored on collision shakes
	private int m_layer_mask_to_ignore_on_collision;

	public void Reset(CarController target) {
		// Ensure camera is enabled after being disabled on race finish
		this.gameObject.SetActive(true);
		
		m_target = target;
		m_fov_tween = 0.0f;

		// Any shake coroutine was stopped when the object was deactivated
		m_active_camera_shake = null;
		m_camera_shake_coroutine = null;

		if(m_noise_component != null) {
			m_noise_component.enabled = false;
		}

		m_camera.m_Lens.FieldOfView = m_fov_min;

		// Manually adjust local offsets of the cinemachine components based on the total size of the body
		m_target_car_body_camera_y_offset = m_target.Visuals.LocalBodyBounds.size.y - 
			m_target.Visuals.LocalBodyBounds.center.y + 
			m_target.Visuals.VisualBodyTransform.localPosition.y;
		// Example: extents.z 2, center.z 0.1 gives -1.9, just behind the rear of the body.
		m_target_car_body_camera_z_offset = -m_target.Visuals.LocalBodyBounds.extents.z + m_target.Visuals.LocalBodyBounds.center.z;

		UpdateCameraTrackingOffsets();
	}

	// Initialise the camera with a target
	public void Init(CarController target) {
		m_noise_component = m_camera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();

		Reset(target);

		// Bits only accumulate, so calling Init again never removes a layer from the mask.
		foreach(var name in m_layer_names_to_ignore_on_collision) {
			m_layer_mask_to_ignore_on_collision |= (1 << LayerMask.NameToLayer(name));
		}
	}

	public void OnCarCollisionEnter(CarController car, UnityEngine.Collision collision) {
		// Only the local car shakes the camera, and only while racing.
		if(car.PlayerType != CarController.ePlayerType.Local || m_target.RaceState != CarController.eRaceState.Racing) {
			return;
		}

		// Filter out collision sources with certain layers
		int other_layer_mask = 1 << collision.gameObject.layer;
		if ((m_layer_mask_to_ignore_on_collision & other_layer_mask) != 0) {
			return;
		}

		// Calculate collision damping based on body mass and damping multipliers
		float collider_body_mass = collision.rigidbody != null ? collision.rigidbody.mass : 1000.0f; // Use some exagerated value for a static body
		float adjusted_min_body_mass = m_collision_camera_shake_min_mass_multiplier;
		float adjusted_max_body_mass = m_collision_camera_shake_max_mass_multiplier;
		// Example: a 400 mass body gives 0.4, clamped into [0.2, 1], times 0.2, for a gain of
		// 0.08.
		float shake_fixed_damping = Mathf.Clamp(collider_body_mass / 1000.0f, 
			adjusted_min_body_mass, 
			adjusted_max_body_mass) * m_global_collision_camera_shake_multiplier;
		InitiateCameraShake(m_collison_shake_params, shake_fixed_damping);
	}

	public CinemachineVirtualCamera VirtualCamera()
	{
		return m_camera;
	}

	public void OnRaceFinished()
	{
		// Turn off collisions, speed up linger, etc
		// We must do this, as enemy cars continue to collide with the player even after the race is finished
		this.gameObject.SetActive(false);
	}

	// Adjust local offsets of the cinemachine components based on the total size of the body
	// Must be done at least once, as the bounds are discovered at runtime
	private void UpdateCameraTrackingOffsets() {
			// Either component may be absent. X is never combined with the body size.
			var transposer = m_camera.GetCinemachineComponent<CinemachineTransposer>();
			if(transposer != null) {
				transposer.m_FollowOffset.x = m_transposer_follow_offset.x;
				transposer.m_FollowOffset.y = m_transposer_follow_offset.y + m_target_car_body_camera_y_offset;
				transposer.m_FollowOffset.z = m_transposer_follow_offset.z + m_target_car_body_camera_z_offset;
			}

			var composer = m_camera.GetCinemachineComponent<CinemachineComposer>();
			if(composer != null) {
				composer.m_TrackedObjectOffset.x = m_composer_tracked_object_offset.x;
				composer.m_TrackedObjectOffset.y = m_composer_tracked_object_offset.y + m_target_car_body_camera_y_offset;
				composer.m_TrackedObjectOffset.z = m_composer_tracked_object_offset.z;
			}
	}

	private void Update()
	{
		bool race_in_progress = m_target.RaceState == CarController.eRaceState.Racing;
		// Outside a race nothing updates, including boost time, air state and FOV.
		if (!race_in_progress) return;

		bool boosting = m_target.Boosting;
		if(boosting)
			m_boost_time += Time.deltaTime;
		else
			m_boost_time = 0;

		// Refreshed every frame at full gain while forced.
		if(m_test_force_active) {
			InitiateCameraShake(m_test_shake_params, 1.0f);
		}

		// Landing
		if (race_in_progress) {
			// Landing needs the car fully airborne first, then at least two wheels down. A single
			// wheel touching keeps the air state.
			if (m_target.NumWheelsOnGround == 0 && !m_in_air) {
				m_in_air = true;
			} else if(m_in_air && m_target.NumWheelsOnGround >= 2) {
				// Shake when the car has landed on two wheels
				m_in_air = false;

				InitiateCameraShake(m_landing_shake_params, 1.0f);
			}
		}

		// Boosting
		if(boosting) {
			// The gain ramps with boost time. Example: 0.5 s of boost with a 1.0 s ramp gives 0.5.
			// Each frame's call refreshes the gain.
			if(race_in_progress && !m_in_air) {
				InitiateCameraShake(m_boost_shake_params, Mathf.Clamp01(m_boost_time / m_boost_shake_time_until_full_force));
			}
		}

		// Offroad - procedural and ability-based camera shakes
		{
			// Reset count of floor materials contact.
			for (int i = 0, c = 8; i < c; i++) {
				// The array has 8 slots, so eFloorMaterial values must stay in 0..7.
				m_material_hit_counts[i] = 0;
			}

			// Count how many wheels are touching what materials
			int		n_any_hits = 0;
			foreach (WheelCollider wheel_collider in m_target.Physics.WheelColliders) {
				WheelHit	wheel_hit;
				bool		grounded = wheel_collider.GetGroundHit(out wheel_hit);
				if (grounded) {
					// Determine and increment wheel materials contact found
					var material = m_target.GlobalParams.GetFloorMaterial(wheel_hit.collider);
					m_material_hit_counts[(int)material.Type]++;

					// Increment count of all ground hits
					n_any_hits++;
				}
			}

			// Process camera shakes for any ground hits.
			if (n_any_hits > 0) {
				// The intensity (damping) of the camera shake is tied directly to the speed of the car.
				float min_damping_speed = m_offroad_camera_shake_min_speed_mph;
				float max_damping_speed = m_offroad_camera_shake_max_speed_mph;
				// Example: min 10, max 120, 65 mph gives 0.5. Max must exceed min.
				float offroad_damping = Mathf.Clamp01((m_target.SpeedMPH - min_damping_speed) / (max_damping_speed - min_damping_speed));

				// Process each camera shake (each 'offroad' configuration)
				foreach(OffRoadCameraShakeParams cam_shake in m_offroad_shake_params) {
					// Count across (possibly multiple) materials
					int count = 0;
					// Summing stops once the threshold is met.
					foreach(eFloorMaterial mat in cam_shake.m_floor_materials) {
						count += m_material_hit_counts[(int)mat];
						if (count >= cam_shake.m_wheels_offroad_count) {
							break;
						}
					}

					// If the required count to trigger the offroad effect is reached, process and initiate the shake
					if (count >= cam_shake.m_wheels_offroad_count) {
						InitiateCameraShake(cam_shake.m_camera_shake_params, offroad_damping);
					}
				}
			}
		}

		// FOV Tweening

		var speed = Mathf.Min(m_target.SpeedMPH / m_fov_max_tween_speed_mph, 1.0f);
		if(boosting) {
			speed += m_fov_is_boosting_tween_gain;
		}

		var damping = m_fov_default_tween_damping;
		// Rising uses accelerating damping. Falling from above 1, which only happens after a
		// boost, uses after-boost damping. Anything else uses the default.
		if(speed > m_fov_tween) {
			damping = m_fov_accelerating_tween_damping;
		} else if (m_fov_tween > 1.0f) {
			damping = m_fov_after_boost_tween_damping;
		}

		// Exponential approach. damping * deltaTime must stay below 1 or the tween overshoots.
		// Example: 5 * 0.016 = 0.08 per frame.
		m_fov_tween += (speed - m_fov_tween) * damping * Time.deltaTime;
		m_camera.m_Lens.FieldOfView = Mathf.LerpUnclamped(m_fov_min, m_fov_max, m_fov_tween);
	}

	/// <summary>
	/// Initiate the procedural camera shake, and do the basic checks.
	/// </summary>
	private void InitiateCameraShake(CameraShakeParams shake_params, float fixed_damping) {
		if (shake_params == null)
			return;

		// If there is an existing shake of the same type, refresh the time to the maximum.
		if (m_active_camera_shake != null && m_active_camera_shake.m_params == shake_params) {
			if (ReferenceEquals(shake_params, m_collison_shake_params)) {
				// Do not allow continuous shakes for collisions
				// This cannot be fixed easily: https://answers.unity.com/questions/1446316/so-why-is-the-cinemachine-impulse-system-not-shipp.html
				return;
			}

			m_active_camera_shake.m_duration = shake_params.m_duration;
			m_active_camera_shake.m_fixed_damping = fixed_damping;
			return;
		}

		// Replacing a shake skips the blend-in and jumps straight to the new gain.
		if (m_active_camera_shake == null || shake_params.m_priority > m_active_camera_shake.m_params.m_priority) {
			bool blend_in = m_active_camera_shake == null;

			// Stop any running coroutine
			if (m_camera_shake_coroutine != null) {
				// The old coroutine must stop here, or it would keep writing gains and clear the
				// new shake when it ends.
				StopCoroutine(m_camera_shake_coroutine);
			}

			// Start a new shake, blending in only when no shake was active.
			m_active_camera_shake = new ActiveCameraShake(shake_params, shake_params.m_duration, fixed_damping);
			m_camera_shake_coroutine = StartCoroutine(CameraShakeCoroutine(blend_in));
		}
	}


	/// <summary>
	/// Whether or not the current camera shake should be immediately halted because
	/// of an internal game event, such as the car jumping.
	/// </summary>
	private bool ShouldCancelActiveShake() {
		return m_in_air;
	}


	/// <summary>
	/// Reads m_active_camera_shake every frame, so refreshes take effect mid-play. When the car
	/// leaves the ground, it cancels at once with no blend-out.
	/// </summary>
	IEnumerator<YieldInstruction> CameraShakeCoroutine(bool blend_in) {
		if (m_noise_component == null)
			yield break;

		m_noise_component.enabled = true;
		m_noise_component.m_NoiseProfile = m_active_camera_shake.m_params.m_noise_settings;

		// Blend the camera shake effect in, such that it does not sharply appear
		// when it is triggered.
		if (blend_in) {
			foreach (float ratio in EasingFunctions.Animate(m_active_camera_shake.m_params.m_blend_in_duration, EasingFunctions.SineEaseInOut)) {
				m_noise_component.m_AmplitudeGain = m_active_camera_shake.m_fixed_damping * ratio;
				m_noise_component.m_FrequencyGain = m_active_camera_shake.m_fixed_damping * ratio;
				yield return null;

				if (ShouldCancelActiveShake())
					break;
			}
		} else {
			m_noise_component.m_AmplitudeGain = m_active_camera_shake.m_fixed_damping;
			m_noise_component.m_FrequencyGain = m_active_camera_shake.m_fixed_damping;
		}

		// Active - remain until canceled
		while (m_active_camera_shake.m_duration > 0 && !ShouldCancelActiveShake()) {
			while (m_active_camera_shake.m_duration > 0 && !ShouldCancelActiveShake()) {
				yield return null;
				m_active_camera_shake.m_duration -= Time.deltaTime;

				m_noise_component.m_AmplitudeGain = m_active_camera_shake.m_fixed_damping;
				m_noise_component.m_FrequencyGain = m_active_camera_shake.m_fixed_damping;
			}

			if (ShouldCancelActiveShake())
				break;

			// Blend the camera shake effect out, such that it does not sharply disappear when it finishes
			foreach (float ratio in EasingFunctions.Animate(m_active_camera_shake.m_params.m_blend_out_duration, EasingFunctions.SineEaseInOut)) {
				if (m_active_camera_shake.m_duration > 0)
					break;

				m_noise_component.m_AmplitudeGain = (1.0f - ratio) * m_active_camera_shake.m_fixed_damping;
				m_noise_component.m_FrequencyGain = (1.0f - ratio) * m_active_camera_shake.m_fixed_damping;
				yield return null;

				if (ShouldCancelActiveShake())
					break;
			}
		}

		// Clearing the active shake lets any priority start next, with a blend-in.
		m_noise_component.enabled = false;
		m_active_camera_shake = null;
	}
}
