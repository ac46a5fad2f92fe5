/*
 * Global gate for taps and drags: input and dragging can be switched off, presses are debounced,
 * and presses are held back while screens load and for a short time after.
 */
using UnityEngine;

public static class GestureController
{
    /// <summary>
    /// Because this starts at 0.25, no press is accepted before unscaled time 0.25.
    /// </summary>
    private static float m_nextButtonPress = k_buttonPressDeltaTime;
    private static bool m_inputIsEnabled = true;
    private static bool m_dragIsEnabled = true;
    private const float k_buttonPressDeltaTime = 0.25f;

    private static float m_nextFrameTimer = 0;
    private const float k_nextFrameTime = 0.06f;
    private static bool m_waitingForScreens;

    public static void EnableInput(bool state)
    {
        m_inputIsEnabled = state;
    }

    public static void EnableDrag(bool state)
    {
        m_dragIsEnabled = state;
    }

	public static bool CanDrag
    {
		get { return m_dragIsEnabled; }
	}

    public static bool WaitingForScreens
    {
        get
        {
            return m_waitingForScreens;
        }
        set
        {
            // Only the change from true to false opens a 0.06 s window in which CanPressButton
            // still refuses.
            if (m_waitingForScreens && !value)
            {
                m_nextFrameTimer = Time.unscaledTime + k_nextFrameTime;
            }
            m_waitingForScreens = value;
        }
    }

    public static bool CanPressButton(float delay = 0.0f, bool allowMultitouch = false)
    {
        if (m_inputIsEnabled && !WaitingForScreens && Time.unscaledTime >= m_nextFrameTimer)
        {
            if (Time.unscaledTime >= m_nextButtonPress || allowMultitouch)
            {
                // A successful press sets the next allowed time, so at t = 10 with a delay of 0.5
                // the next press is allowed at 10.75. allowMultitouch skips only this debounce
                // check.
                m_nextButtonPress = Time.unscaledTime + k_buttonPressDeltaTime + delay;

                return true;
            }
        }

        return false;
    }
}
