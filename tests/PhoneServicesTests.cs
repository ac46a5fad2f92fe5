using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The phone's services (local notifications, the support e-mail, gift codes), the boot loader's download,
// the LitJson bindings and the car image capture tool.
public class PhoneServicesTests : GameTest
{
    public PhoneServicesTests()
    {
        EtceteraAndroid.notificationsScheduled.Clear();
        EtceteraAndroid.emailsComposed.Clear();
    }

    public override void Dispose()
    {
        ZalnoviaNotifications.NotificationReceived = null;
        ZalnoviaGiftCodes.GiftCodeRedeemed = null;
        AnalyticsService.ABTestAttributes.Clear();
        base.Dispose();
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesTheRemindersAndComingBackCancelsThem()
    {
        StartPlayer();
        HutchSaveManager<Save>.Current.SetFlag(Save.Flag.LocalNotificationsEnabled);

        PlayerLoop.SetFocus(false);
        PlayerLoop.SetPaused(true);
        List<string> bodies = EtceteraAndroid.notificationsScheduled.Values.Select(n => n.subtitle).ToList();
        Assert.Contains("Up for a race?", bodies);
        Assert.Equal(bodies.Count, ZalnoviaPlayerPrefs.GetInt("NumLiveNotifications"));

        PlayerLoop.SetPaused(false);
        PlayerLoop.SetFocus(true);
        Assert.Empty(EtceteraAndroid.notificationsScheduled);
        Assert.Equal(0, ZalnoviaPlayerPrefs.GetInt("NumLiveNotifications"));
    }

    [Fact]
    public void NotificationsReplacedAndCancelledLeaveTheirIdsInThePrefsAndOnlyADueOneIsReceived()
    {
        StartPlayer();
        List<Dictionary<string, string>> received = new List<Dictionary<string, string>>();
        ZalnoviaNotifications.NotificationReceived = received.Add;

        ZalnoviaNotifications.AddLocalNotification("Fuel", "Rebel Racing", "Refuelled", 60);
        ZalnoviaNotifications.AddLocalNotification("Fuel", "Rebel Racing", "Refuelled", 3600);
        ZalnoviaNotifications.AddLocalNotification("Race", "Rebel Racing", "Up for a race?", 0, new Dictionary<string, string> { { "screen", "WorldMapScreen" } });
        ZalnoviaNotifications.AddLocalNotification("Boss", "Rebel Racing", "Beat me", 5);
        int[] ids = Enumerable.Range(0, 4).Select(n => ZalnoviaPlayerPrefs.GetInt("LiveNotificationID" + n, -1)).ToArray();
        ZalnoviaNotifications.RemoveLocalNotification("Boss");

        Assert.Equal(4, ZalnoviaPlayerPrefs.GetInt("NumLiveNotifications"));
        Assert.Equal(new[] { ids[0], ids[1], ids[2], -1 }, Enumerable.Range(0, 4).Select(n => ZalnoviaPlayerPrefs.GetInt("LiveNotificationID" + n, -1)));
        Assert.Equal(new[] { ids[1], ids[2] }, EtceteraAndroid.notificationsScheduled.Keys.OrderBy(id => id));

        ZalnoviaNotifications.ProcessReceivedNotifications();
        Assert.Equal("WorldMapScreen", Assert.Single(received)["screen"]);
        Assert.Empty(EtceteraAndroid.notificationsScheduled);
    }

    [Fact]
    public void SupportOpensTheEmailComposerWithTheDeviceMetadataAttached()
    {
        StartPlayer();
        HutchSingleton<ZalnoviaSupport>.Create().ShowConversation();

        EtceteraAndroid.Email email = Assert.Single(EtceteraAndroid.emailsComposed);
        Assert.Equal("support@studio.example", email.toAddress);
        Assert.Equal(Application.persistentDataPath + "/metadata.txt", email.attachmentFilePath);
        Dictionary<string, object> metadata = (Dictionary<string, object>)Json.decode(File.ReadAllText(email.attachmentFilePath));
        Assert.Equal(HutchCore.GetBundleVersion(), metadata["version"]);
    }

    [Fact]
    public void AGiftCodeRedeemsOnceAndIsRememberedInThePrefs()
    {
        AnalyticsService.ABTestAttributes["GiftCode0_Code"] = "REBEL";
        AnalyticsService.ABTestAttributes["GiftCode0_Gift"] = "Gold:50";
        AnalyticsService.ABTestAttributes["GiftCode1_Code"] = "EXPIRED";
        AnalyticsService.ABTestAttributes["GiftCode1_Gift"] = "Gold:10";
        AnalyticsService.ABTestAttributes["GiftCode1_Active"] = "false";
        StartPlayer();
        List<string> gifts = new List<string>();
        ZalnoviaGiftCodes.GiftCodeRedeemed = (code, gift) => gifts.Add(gift);

        ZalnoviaGiftCodes giftCodes = HutchSingleton<ZalnoviaGiftCodes>.Create();
        Assert.False(giftCodes.RedeemGiftCode("EXPIRED"));
        Assert.True(giftCodes.RedeemGiftCode("REBEL"));
        Assert.False(giftCodes.RedeemGiftCode("REBEL"));
        UnityEngine.Object.Destroy(giftCodes.gameObject);
        PlayerLoop.RunFrames(1);

        Assert.False(HutchSingleton<ZalnoviaGiftCodes>.Create().IsGiftCodeRedeemable("REBEL"));
        Assert.Equal(new[] { "Gold:50" }, gifts);
    }

    [Fact]
    public void WithAnExpansionFileToFetchTheBootLoaderExtractsTheListedFilesThenLoadsTheStartScene()
    {
        string streamingAssets = Application.streamingAssetsPath;
        Directory.CreateDirectory(Path.Combine(streamingAssets, "Web"));
        File.WriteAllLines(Path.Combine(streamingAssets, "AndroidExtractList.txt"), new[] { "2018-03-25 12:00:00", "AndroidExtractList.txt", "Web/faq.html" });
        File.WriteAllText(Path.Combine(streamingAssets, "Web", "faq.html"), "<html>FAQ</html>");
        string server = Path.Combine(Application.persistentDataPath, "obb-server", "main.obb");
        Directory.CreateDirectory(Path.GetDirectoryName(server));
        File.WriteAllBytes(server, new byte[] { 1, 2, 3 });
        string defaultUrl = GooglePlayDownloader.DownloadURL;
        GooglePlayDownloader.MainOBBVersion = 1;
        GooglePlayDownloader.DownloadURL = "file://" + server;
        try
        {
            Program.Start();
            PlayerLoop.RunFrames(30);
            Assert.Equal("Boot", SceneManager.GetActiveScene().name);
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "StreamingAssets", "Web", "faq.html")));

            PlayerLoop.RunFrames(60);
            Assert.Equal("Frontend", SceneManager.GetActiveScene().name);
            Assert.NotNull(GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()));
            Assert.Equal("<html>FAQ</html>", File.ReadAllText(Path.Combine(Application.persistentDataPath, "StreamingAssets", "Web", "faq.html")));
        }
        finally
        {
            GooglePlayDownloader.MainOBBVersion = 0;
            GooglePlayDownloader.DownloadURL = defaultUrl;
            Directory.Delete(streamingAssets, true);
        }
    }

    [Fact]
    public void UnityTypeBindingsExportAVector3AndABoundsAsTheirJson()
    {
        UnityTypeBindings.Register();
        Assert.Equal("{\"x\":1,\"y\":2.5,\"z\":-3}", JsonMapper.ToJson(new Vector3(1f, 2.5f, -3f)));
        Assert.Equal("{\"center\":{\"x\":0,\"y\":1,\"z\":0},\"size\":{\"x\":2,\"y\":2,\"z\":4}}", JsonMapper.ToJson(new Bounds(Vector3.up, new Vector3(2f, 2f, 4f))));
    }

    [Fact]
    public void TheCaptureToolWritesAPanelAndAThumbnailForEachCar()
    {
        string project = Path.Combine(Application.persistentDataPath, "project");
        string[] folders = { "Assets/UI/Sprites/Cars/Panels/Resources", "Assets/UI/Sprites/Cars/Thumbnails/Resources" };
        foreach (string folder in folders)
        {
            Directory.CreateDirectory(Path.Combine(project, folder));
        }
        string workingFolder = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(project);
        try
        {
            Program.Start("CarImageCameraOverrideEditor");
            PlayerLoop.RunFrames(2);
            for (int i = 0; i < CarDatabase.Count; i++)
            {
                Commands.Execute("tap CarImageCameraOverrideEditor/CaptureButton", TextWriter.Null);
                Commands.Execute("tap CarImageCameraOverrideEditor/NextCarButton", TextWriter.Null);
            }
        }
        finally
        {
            Directory.SetCurrentDirectory(workingFolder);
        }
        for (int i = 0; i < CarDatabase.Count; i++)
        {
            Assert.True(File.Exists(Path.Combine(project, folders[0], CarDatabase.Get(i).ModelName + "_Panel.png")));
            Assert.True(File.Exists(Path.Combine(project, folders[1], CarDatabase.Get(i).ModelName + "_Thumb.png")));
        }
    }
}
