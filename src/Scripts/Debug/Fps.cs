using UnityEngine;

/// <summary>
/// Simple FPS counter.  Just attach this script to a gameobject, then grab the currentFps value how you please.
/// </summary>
public class Fps : MonoBehaviour
{
    public float UpdateInterval = 0.5f;

    /// <summary>
    /// The current FPS of the game.
    /// </summary>
    public float CurrentFps { get; private set; }

    /// <summary>
    /// The number of milliseconds it takes for the game to process a frame.
    /// </summary>
    public float MsPerFrame { get; private set; }
    public bool SetThisFrame { get; private set; }

    private float Elapsed = 0f;
    private int Frames;

    void Update()
    {
        Frames++;
        // Unscaled time keeps the rate correct when Time.timeScale is slowed or zero.
        Elapsed += Time.unscaledDeltaTime;

        // Between recalculations the stats keep their previous values.
        if (Elapsed < UpdateInterval)
        {
            SetThisFrame = false;
            return;
        }

        // Update stats
        CurrentFps = Frames / Elapsed;
        // For example, 30 frames over 0.5 s gives 60 fps and about 16.7 ms per frame.
        MsPerFrame = (Elapsed * 1000f) / Frames;
        Elapsed = 0f;
        Frames = 0;

        // Flag to let onlookers know stats have just been set
        SetThisFrame = true;
    }

}
