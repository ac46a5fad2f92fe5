/*
 * Provides shared touch handling for touch-driven cameras. Each frame it keeps only the touches
 * inside a normalised screen rectangle, and subclasses call GetTouchDrag after base.Update to turn
 * those touches into an averaged, DPI-scaled drag. GetTimeAdjustedFilterDamping gives subclasses a
 * damping factor corrected for frame time. Start sets a full-screen rectangle, computes the DPI
 * scale and makes sure the global touch input exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base class for controlling models in 3D scene using touch input
/// </summary>
public class TouchCameraBase : MonoBehaviour
{
	/// <summary>
	/// Camera used by this touch controlled model.
	/// </summary>
	[NonSerializedAttribute]
	public Camera Camera;
	
	public bool ControlsEnabled
	{
		get;
		set;
	}
	public bool CameraPanningEnabled
	{
		get;
		set;
	}
	public bool CameraZoomingEnabled
	{
		get;
		set;
	}
	public Rect TouchExtents
	{
		get;
		set;
	}
	public float PPIScale
	{
		get;
		private set;
	}

	protected bool ControlsPermittedOnScreen = false;

	protected List<MutableTouch> FilteredTouches = new List<MutableTouch>();
    
	protected virtual void Start()
	{
		TouchExtents = new Rect(0f, 0f, 1f, 1f);

		// Touch deltas are scaled to a 300 PPI reference: at 450 PPI the scale is about 0.67, and
		// when the screen reports no DPI it stays 1.
		PPIScale = 1f;
		if (Screen.dpi > 0f)
		{
			Debug.Log(Topic.Cameras, "PPI is {0}", Screen.dpi);
			PPIScale = 300f / Screen.dpi;
		}

		GlobalTouchInput.EnsureExists();
	}

	protected virtual void Update()
	{
		// Reset to true every frame before subclasses read it.
		ControlsPermittedOnScreen = true;

		FilteredTouches.Clear();
		List<MutableTouch> touches = GlobalTouchInput.Touches;
		int touches_count = touches.Count;
		for (int touch_idx = 0; touch_idx < touches_count; ++touch_idx)
		{
			MutableTouch touch = touches[touch_idx];
			// Positions are divided by screen size so they can be tested against TouchExtents in
			// 0-1 units.
			Vector2 touch_norm_pos = new Vector2(touch.position.x / Screen.width, touch.position.y / Screen.height);
			if (TouchExtents.Contains(touch_norm_pos))
			{
				FilteredTouches.Add(touch);
			}
		}
	}

	protected virtual Vector2 GetTouchDrag()
	{
		Vector2 drag = Vector2.zero;

		if (ControlsEnabled && ControlsPermittedOnScreen)
		{
			int drag_count_x = 0;
			int drag_count_y = 0;

			int touches_count = FilteredTouches.Count;
			for (int touch_idx = 0; touch_idx < touches_count; ++touch_idx)
			{
				MutableTouch touch = FilteredTouches[touch_idx];
				// Only moving touches count. A touch with no entry in the previous frame's touches
				// gets a zero delta.
				if (touch.phase == TouchPhase.Moved)
				{
					Vector2 touch_drag = Vector2.zero;
					int lastTouchIdx = GlobalTouchInput.LastTouches.FindIndex((MutableTouch t) => { return t.fingerId == touch.fingerId; });
					if (lastTouchIdx != -1)
					{
						touch_drag = touch.position - GlobalTouchInput.LastTouches[lastTouchIdx].position;
					}
					// The angle from vertical runs from 0 (straight up or down) to 90 (straight
					// sideways). Above 30 it counts toward x and below 60 toward y, so a diagonal
					// between the two counts for both. A delta of (10, 2) is about 79 degrees and
					// feeds x only, while a zero delta gives 0 and counts toward y with no
					// movement.
					float dragAngle = Mathf.Atan2(Mathf.Abs(touch_drag.x), Mathf.Abs(touch_drag.y)) * Mathf.Rad2Deg;
					if (Mathf.Abs(dragAngle) > 30f)
					{
						drag.x += touch_drag.x;
						++drag_count_x;
					}
					if (Mathf.Abs(dragAngle - 90f) > 30f)
					{
						drag.y -= touch_drag.y;
						++drag_count_y;
					}
				}
			}
			
			// Each axis is averaged over the touches that fed it, so two fingers dragging together
			// give the drag of one finger.
			if (drag_count_x > 0)
			{
				drag.x = drag.x / drag_count_x;
			}
			if (drag_count_y > 0)
			{
				drag.y = drag.y / drag_count_y;
			}

			drag *= PPIScale;
		}

		return drag;
	}
	
	/// <summary>
	/// Multiplies 'damping' by simulation step duration to keep animation speed consistent
	/// regardless of device frame rate.
	/// </summary>
	protected virtual float GetTimeAdjustedFilterDamping(float damping)
	{
		// At 60 frames per second the result equals the damping itself, and longer frames give a
		// smaller factor. With 0.95, alpha is about 0.0158, so at 30 frames per second the factor
		// is about 0.32. A damping of 0 returns 0.
		float alpha = 1f / 60 * damping / (1f - damping);
		return alpha / (alpha + Time.deltaTime);
	}
}
