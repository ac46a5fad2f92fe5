// Stand-in for UnityEngine.ScriptableObject (Unity engine, not rebuilt): a data asset, made with
// CreateInstance; Awake and OnEnable run when it is made, as in the player.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            FillDefaults(so, 0);
            so.name = "";
            PlayerLoop.CallMessageOnObject(so, "Awake");
            so.RunOnEnable();
            return so;
        }

        // Made without OnEnable, so that Resources can fill the fields first (the asset's data).
        internal static ScriptableObject CreateUnloaded(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal void RunOnEnable() { PlayerLoop.CallMessageOnObject(this, "OnEnable"); }
    }
}
