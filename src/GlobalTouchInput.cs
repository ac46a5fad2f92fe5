using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides a global replacement of the Unity Touch API.
/// </summary>
public class GlobalTouchInput : EarlyUpdates
{
    // static singleton property
    private static GlobalTouchInput Instance = null;

    // Stores a list of all touches
    public static List<MutableTouch> Touches = new List<MutableTouch>(16);
    /// <summary>
    /// Touches accepted in the previous frame.
    /// </summary>
    public static List<MutableTouch> LastTouches = new List<MutableTouch>(16);
    private Vector2? LastMousePosition = null;

    // can be used to ignore certain fingers if they are moved over so that screens can ignore input from fingers that are currently down
    private List<int> IgnoreFingers = new List<int>();

    public GlobalTouchInput()
    {
    }

    // creates the singleton if it doesn't exist yet
    public static void EnsureExists()
    {
        // if the singleton has not been initialized
        if (Instance == null)
        {
            // instantiate the behaviour and give it a new game object
            var go = new GameObject();
            
            // don't destroy the singleton on loading scenes
            DontDestroyOnLoad(go);

            // add the behaviour to the object and store the reference
            Instance = go.AddComponent<GlobalTouchInput>();

            // if the behaviour exists then set the game object's name
            if (Instance != null)
                go.name = Instance.GetType().Name;
        }
    }

    protected override void EarlyUpdate()
    {
        // Copied before Touches is cleared, so LastTouches keeps last frame's touches rather than
        // this frame's.
        LastTouches.Clear();
        LastTouches.AddRange(Touches);

        Touches.Clear();

        var count = Input.touchCount;
        if (count > 0)
        {
            Info("Number of touches: {0}", count);

            for (var i = 0; i < count; ++i)
            {
                // Touches is never filled past this count here, so it stays at 16. Touches beyond
                // that are dropped for the frame.
                if (i >= Touches.Capacity)
                {
                    Info("Too many touches [{0}] to handle! (We support [{1}])", count, Touches.Capacity);
                    break;
                }

                HandleTouch(new MutableTouch(Input.GetTouch(i)));
            }
        }
    }

    private void HandleTouch(MutableTouch touch)
    {
        var fingerId = touch.fingerId;
        var phase = touch.phase;
        var pos = touch.position;

        var message = "Touch with finger {0} {1} {2} {3}".Args(fingerId, phase.ToString().ToLower(), phase == TouchPhase.Moved ? "to" : "at", pos);

        // new touches are never blocked
        if (phase != TouchPhase.Began && IgnoreFingers.Contains(fingerId))
        {
            // stop ignoring this finger when it's released/cancelled
            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
            {
                Info("{0}, removing block", message, pos);
                IgnoreFingers.Remove(fingerId);
            }

            // ignore touch event
            else
            {
                Info("{0}, but it's blocked so ignoring", message, pos);
            }

            // A blocked finger stays blocked through every later event. Its Ended or Canceled
            // event is dropped too, so listeners never see that release.
            return;
        }

        Info(message);

        // Only Began touches and fingers that are not blocked get here.
        Touches.Add(touch);
    }

    // need a wrapper so that if we switch to return a Framework method that it's more straight forward to update all the calls
    private static void Info(string format, params object[] args)
    {
    }
}

/// <summary>
/// Copy of a Unity Touch that keeps only these six fields.
/// </summary>
public struct MutableTouch
{
    public int fingerId;
    public TouchPhase phase;
    public int tapCount;
    public float deltaTime;
    public Vector2 deltaPosition;
    public Vector2 position;

    public MutableTouch(Touch touch)
    {
        this.fingerId = touch.fingerId;
        this.phase = touch.phase;
        this.tapCount = touch.tapCount;
        this.deltaTime = touch.deltaTime;
        this.deltaPosition = touch.deltaPosition;
        this.position = touch.position;
    }

    /// <summary>
    /// tapCount and deltaTime are left out of the text.
    /// </summary>
    public override string ToString()
    {
        return string.Format(
            "fingerId: {0}, phase: {1}, deltaPosition: {2}, position: {3}",
            fingerId, phase, deltaPosition, position);
    }
}
