// Stand-in for UnityEngine.WWW (Unity engine, not rebuilt): a download that is done at once, reading a
// local file for a file:// URL or a path; any other address ends with an error (there is no network).
// A coroutine waits on it as on any custom yield instruction.
using System;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_bytes;
        readonly string m_error;
        Texture2D m_texture;

        public WWW(string url)
        {
            this.url = url;
            m_bytes = LocalTransfer.Fetch(url, out m_error);
        }

        public string url { get; }
        public string error { get { return m_error; } }
        public byte[] bytes { get { return m_bytes; } }
        public string text { get { return m_bytes == null ? "" : Encoding.UTF8.GetString(m_bytes); } }
        public override bool keepWaiting { get { return false; } }

        // The downloaded image decoded into a new texture (the texture's own LoadImage does the decoding).
        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    m_texture = new Texture2D(2, 2);
                    if (m_bytes != null)
                    {
                        m_texture.LoadImage(m_bytes);
                    }
                }
                return m_texture;
            }
        }

        public void Dispose() { }
    }
}
