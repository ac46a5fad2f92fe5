// Part of the stand-in for Unity's web requests (Unity engine, not rebuilt): there is no network; a
// file:// URL or a plain path reads the local file for real, any other address fails at once.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    internal static class LocalTransfer
    {
        internal const string k_noHost = "Cannot connect to destination host";

        // The file's bytes, or null and the error a request to that address ends with.
        internal static byte[] Fetch(string url, out string error)
        {
            error = null;
            string path = LocalPath(url);
            if (path == null || !File.Exists(path))
            {
                error = k_noHost;
                return null;
            }
            try
            {
                return File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                error = k_noHost;
                return null;
            }
        }

        static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                return Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : null;
            }
            int scheme = url.IndexOf("://", StringComparison.Ordinal);
            return scheme < 0 ? url : null;
        }
    }
}
