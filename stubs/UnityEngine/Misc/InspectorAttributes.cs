// Stand-in for UnityEngine.SpaceAttribute and DelayedAttribute (Unity engine, not rebuilt): inspector
// hints that the game's debug panel reads back from its fields.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DelayedAttribute : PropertyAttribute
    {
    }
}
