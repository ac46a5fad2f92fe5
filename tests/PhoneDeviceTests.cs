using System;
using System.Collections.Generic;
using System.IO;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in phone's own answers (its maker and model) and the split install set from the environment.
public class PhoneDeviceTests : GameTest
{
    public PhoneDeviceTests()
    {
        EtceteraAndroid.emailsComposed.Clear();
    }

    [Fact]
    public void TheSupportEmailsMetadataNamesThePhonesMakerAndModel()
    {
        StartPlayer();
        HutchSingleton<ZalnoviaSupport>.Create().ShowConversation();

        EtceteraAndroid.Email email = Assert.Single(EtceteraAndroid.emailsComposed);
        Dictionary<string, object> metadata = (Dictionary<string, object>)Json.decode(File.ReadAllText(email.attachmentFilePath));
        Assert.Equal(SystemInfo.deviceModel, metadata["manufacturer"] + " " + metadata["model"]);
        // "Android OS 10 / API-29": the version is the major number alone, without the API level.
        Assert.Equal(10f, HutchCore.g_fOSVersion);
    }

    [Fact]
    public void WithTheSplitInstallsSettingsInTheEnvironmentTheBootLoaderDownloadsExtractsAndLoadsTheFrontend()
    {
        string streamingAssets = Application.streamingAssetsPath;
        Directory.CreateDirectory(streamingAssets);
        File.WriteAllLines(Path.Combine(streamingAssets, "AndroidExtractList.txt"), new[] { "2018-03-25 12:00:00", "faq.html" });
        File.WriteAllText(Path.Combine(streamingAssets, "faq.html"), "FAQ");
        string server = Path.Combine(Application.persistentDataPath, "server.obb");
        File.WriteAllText(server, "expansion");
        string defaultUrl = GooglePlayDownloader.DownloadURL;
        Environment.SetEnvironmentVariable("MAIN_OBB_VERSION", "2");
        Environment.SetEnvironmentVariable("OBB_DOWNLOAD_URL", "file://" + server);
        try
        {
            Program.Start();
            PlayerLoop.RunFrames(30);
            Assert.Equal("Boot", SceneManager.GetActiveScene().name);

            PlayerLoop.RunFrames(60);
            Assert.Equal("Frontend", SceneManager.GetActiveScene().name);
            Assert.Equal("expansion", File.ReadAllText(Path.Combine(GooglePlayDownloader.GetExpansionFilePath(), "main.2." + Application.identifier + ".obb")));
            Assert.Equal("FAQ", File.ReadAllText(Path.Combine(Application.persistentDataPath, "StreamingAssets", "faq.html")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("MAIN_OBB_VERSION", null);
            Environment.SetEnvironmentVariable("OBB_DOWNLOAD_URL", null);
            GooglePlayDownloader.MainOBBVersion = 0;
            GooglePlayDownloader.DownloadURL = defaultUrl;
            Directory.Delete(streamingAssets, true);
        }
    }
}
