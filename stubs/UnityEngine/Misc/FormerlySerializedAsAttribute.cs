// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (Unity engine, not rebuilt):
// the name a serialized field had before it was renamed.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
