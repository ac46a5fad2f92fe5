using UnityEngine;

/// <summary>
/// Loadable MonoBehaviour abstract base class that executes before any drawing is performed.
/// It can be used to initialise things like animations in runtime.
/// </summary>
public abstract class LoadableBehaviour : MonoBehaviour
{
    /// <summary>
    /// Has the component been initialised (OnLoad called). 
    /// </summary>
    [System.NonSerialized]
    private bool Initialised = false;

    /// <summary>
    /// Called once, the first time this instance is enabled.
    /// </summary>
    protected abstract void OnLoad();

    /// <summary>
    /// Unity built-in event
    /// </summary>
    protected virtual void OnEnable()
    {
        // The flag is not serialized, so it is false again whenever Unity recreates this instance,
        // and OnLoad then runs again on the next enable.
        if (!Initialised)
        {
            // Unity component insert OnLoad event is only called in runtime when the game begins.
            // Sometimes components are added and used in editor mode.
            // This checks when the component is active for the first time and calls OnLoad() if necessary.

            OnLoad();
            // This is set only after OnLoad returns, so if OnLoad throws, the next OnEnable calls
            // it again.
            Initialised = true;
        }
    }
}
