// Stand-in for the Google Play OBB downloader plug-in (third-party, not here). The expansion files of an
// install live in <persistentDataPath>/Android/obb/<identifier>/. This install is not split: its APK holds
// everything and it needs no expansion file (MainOBBVersion 0), so the main expansion is never missing.
// A split install (a version above 0) has its main file only once it is there; FetchOBB copies it from
// DownloadURL, a setting that points at this machine only (file://). The host sets both from its environment.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static int MainOBBVersion = 0;
    public static string DownloadURL = "file://" + Path.Combine(Application.persistentDataPath, "obb-server", "main.obb");

    public static bool RunningOnAndroid() { return Application.platform == RuntimePlatform.Android; }

    public static string GetExpansionFilePath()
    {
        return Path.Combine(Application.persistentDataPath, "Android", "obb", Application.identifier);
    }

    // The main expansion file, or null while it is missing (an install that needs none misses nothing).
    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (expansionFilePath == null)
        {
            return null;
        }
        if (MainOBBVersion == 0)
        {
            return expansionFilePath;
        }
        string main = MainOBBFile(expansionFilePath);
        return File.Exists(main) ? main : null;
    }

    public static void FetchOBB()
    {
        if (MainOBBVersion == 0)
        {
            return;
        }
        WWW www = new WWW(DownloadURL);
        if (www.bytes != null)
        {
            string main = MainOBBFile(GetExpansionFilePath());
            Directory.CreateDirectory(Path.GetDirectoryName(main));
            File.WriteAllBytes(main, www.bytes);
        }
    }

    public static void PrintOBBData()
    {
        Debug.Log("GooglePlayDownloader: main expansion version " + MainOBBVersion + ", " + DownloadURL);
    }

    static string MainOBBFile(string expansionFilePath)
    {
        return Path.Combine(expansionFilePath, "main." + MainOBBVersion + "." + Application.identifier + ".obb");
    }
}
