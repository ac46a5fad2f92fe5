// Marker for the UnityEngine.Serialization namespace (Unity engine, not rebuilt): HutchSlider imports
// it and uses nothing from it.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
