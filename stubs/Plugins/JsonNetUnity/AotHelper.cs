// Stand-in for AotHelper of the Unity fork of Json.NET (third-party, not here; the real Json.NET package
// has no such class): on an ahead-of-time compiled player it makes sure the collection types Json.NET
// builds for T exist. Here it makes them once.
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    public static class AotHelper
    {
        public static void EnsureList<T>()
        {
            new List<T>();
            new HashSet<T>();
        }
    }
}
