// Stand-in for UnityEngine.Networking.UnityWebRequest, its download handlers and its async operation
// (Unity engine, not rebuilt): sending completes at once, reading a local file for a file:// URL or a
// path, and failing with a network error for any other address (there is no network).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data;

        public byte[] data { get { return m_data; } }
        public string text { get { return m_data == null ? null : Encoding.UTF8.GetString(m_data); } }

        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        UnityWebRequestAsyncOperation m_operation;

        public UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public long responseCode { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
            }
            m_operation = new UnityWebRequestAsyncOperation { webRequest = this };
            string failure;
            byte[] bytes = LocalTransfer.Fetch(url, out failure);
            if (failure != null)
            {
                error = failure;
                isNetworkError = true;
            }
            else
            {
                responseCode = 200;
                if (downloadHandler != null)
                {
                    downloadHandler.m_data = bytes;
                }
            }
            isDone = true;
            m_operation.Complete();
            return m_operation;
        }

        public void Dispose() { }
    }
}
