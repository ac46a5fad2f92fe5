/*
 * Produces the player's steering each physics step from the arrow keys and from touches in the
 * lower 40% of the screen. When there is no input and the car is barely sliding, it falls back to
 * spline auto-steer. It then applies full throttle and refreshes the HUD speed text. HasSteered
 * records whether any steering input has arrived since the last Reset.
 */
using UnityEngine;
using UnityEngine.Profiling;

public class CarInputsLocal : CarInputs
{
    public bool HasSteered { get; private set; }

    private void FixedUpdate()
    {
        float steer = 0f;

        //HACK: getting arrow input.
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            // Holding both arrows cancels to 0, which also lets auto-steer act below.
            steer -= 1.0f;
            HasSteered = true;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            steer += 1.0f;
            HasSteered = true;

        }

        //HACK, getting touch input.
        for (int i = 0, count = Input.touchCount; i < count; i++)
        {
            Touch t = Input.GetTouch(i);
            Vector2 pt = new Vector2(t.position.x / Screen.width, t.position.y / Screen.height);
            // Touch position normalised to 0..1 from the bottom-left; a later qualifying touch
            // replaces the value set by keys or earlier touches.
            if (pt.y < 0.4f)
            {
                bool portraitMode = Screen.height > Screen.width;
                if (portraitMode)
                {
                    // Portrait maps horizontal position linearly: x 0.25 gives -0.5, x 0.75 gives
                    // 0.5.
                    steer = Mathf.Clamp((pt.x * 2.0f) - 1.0f, -1.0f, 1.0f);
                    HasSteered = true;
                }
                else
                {
                    // Landscape treats the outer thirds as left and right buttons; a touch in the
                    // middle third leaves steer unchanged.
                    if (pt.x < 0.33f)
                    {
                        steer = -1.0f;
                        HasSteered = true;
                    }
                    else if (pt.x > 0.67)
                    {
                        steer = 1.0f;
                        HasSteered = true;
                    }
                }
            }
        }

        //autosteer
        if (Controller.AutoSteer && steer == 0.0f && Controller.SideSlipAbs < 0.1f)
        {
            // Only runs with no player input and SideSlipAbs under 0.1; the heading error is
            // clamped to full lock, and errors of 0.1 of lock or less leave steer at 0.
            float autoSteerAngle = Mathf.Clamp(GetSplineSteerAngle(), -1.0f, 1.0f);
            if (Mathf.Abs(autoSteerAngle) > 0.1f)
            {
                steer = autoSteerAngle;
            }
        }

        Controller.UpdateWheelForces(steer, 1f);

        if (HUD.Exists)
        {
            HutchText speedText = HUD.Get.m_speed;
            if ((speedText != null) && speedText.gameObject.activeSelf)
            {
                // Speed is floored, so 59.9 shows as 59 MPH.
                speedText.text = Mathf.FloorToInt(Controller.SpeedMPH) + " MPH";
            }
        }
    }

    public void Reset()
    {
        HasSteered = false;;
    }
}
