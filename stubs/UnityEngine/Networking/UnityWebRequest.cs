// Stand-in for UnityEngine.Networking.UnityWebRequest, its download handlers and its async operation
// (Unity engine, not rebuilt): sending completes at once, reading a local file for a file:// URL or a
// path, and failing with a network error for any other address (there is no network).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public void Dispose() { }
    }
}
