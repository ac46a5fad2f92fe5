/*
 * Schedules, replaces and cancels Android local notifications through EtceteraAndroid, each keyed
 * by a caller-chosen name. An in-memory table maps each name to the platform ID returned by
 * scheduleNotification, so scheduling the same name again first cancels the earlier one. Every
 * scheduled ID is also appended to a numbered list in ZalnoviaPlayerPrefs. That list lets
 * RemoveAllLocalNotifications cancel IDs from earlier runs that the in-memory table no longer
 * knows about. Received notifications have their JSON extra data decoded into strings and passed
 * to NotificationReceived, and UpdateTile returns false without doing anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class ZalnoviaNotifications : HutchSingleton<ZalnoviaNotifications>
{
	/// <summary>
	/// Prefs key for the length of the saved ID list. Each entry is stored under LiveNotificationID
	/// followed by its index, such as LiveNotificationID0 and LiveNotificationID1.
	/// </summary>
	private const string m_sAndroidNumLiveNotifsKey = "NumLiveNotifications";
	private const string m_sAndroidLiveNotifIDBaseKey = "LiveNotificationID";
	
    public enum EMetroTileTemplate
    {
        TileSquareImage,
        TileSquareBlock,
        TileSquareText01,
        TileSquareText02,
        TileSquareText03,
        TileSquareText04,
        TileSquarePeekImageAndText01,
        TileSquarePeekImageAndText02,
        TileSquarePeekImageAndText03,
        TileSquarePeekImageAndText04,
        TileWideImage,
        TileWideImageCollection,
        TileWideImageAndText01,
        TileWideImageAndText02,
        TileWideBlockAndText01,
        TileWideBlockAndText02,
        TileWidePeekImageCollection01,
        TileWidePeekImageCollection02,
        TileWidePeekImageCollection03,
        TileWidePeekImageCollection04,
        TileWidePeekImageCollection05,
        TileWidePeekImageCollection06,
        TileWidePeekImageAndText01,
        TileWidePeekImageAndText02,
        TileWidePeekImage01,
        TileWidePeekImage02,
        TileWidePeekImage03,
        TileWidePeekImage04,
        TileWidePeekImage05,
        TileWidePeekImage06,
        TileWideSmallImageAndText01,
        TileWideSmallImageAndText02,
        TileWideSmallImageAndText03,
        TileWideSmallImageAndText04,
        TileWideSmallImageAndText05,
        TileWideText01,
        TileWideText02,
        TileWideText03,
        TileWideText04,
        TileWideText05,
        TileWideText06,
        TileWideText07,
        TileWideText08,
        TileWideText09,
        TileWideText10,
        TileWideText11
    };

    public enum EWP8TileTemplate
	{
		k_eFlip,
		k_eIconic,
		k_eCycle
	};

    [Serializable]
    public class ZalnoviaNotificationDef
    {
        public string m_sNotificationName = "OneDayPrompt";
        public string m_sTitle = string.Empty;
        public string m_sBody = string.Empty;

        /// <summary>
        /// 86400 seconds is one day.
        /// </summary>
        public int m_nFireSecondsFromNow = 86400;
        public int m_nBadgeNumber = 1;

        public ZalnoviaHashEntryDef[] m_parameters;
    }

	[Serializable]
	public class ZalnoviaHashEntryDef
	{
		public string m_sKey;
		public string m_sValue;
	}
    
	[Serializable]
	public class ZalnoviaTileDef
	{
		public string m_name = "Stats"; // The name of the Android Tile reference and the name of the WP8 Live Tile when pinned
		
		public EWP8TileTemplate m_wp8TemplateType;
        public EMetroTileTemplate m_tileTemplateType;

		public int m_expirationSeconds = -1;
		
		public string[] m_text; // For expressing lines of text
		
		public string[] m_images; // The array is of images in the desired order relevant to the template type
	
		public Color m_wp8IconicTileColor = Color.cyan;
	}

	public bool m_bTileLogging;
	public ZalnoviaTileDef[] m_tiles;

	private class ZalnoviaNotification
	{
		public int m_nAndroidNotificationID;
	}

    /// <summary>
    /// Created in Awake. The static methods all reach it through the singleton, so they depend on
    /// that instance having woken.
    /// </summary>
    private Dictionary<string, ZalnoviaNotification> m_notifications = null;
    private void Awake()
    {
        m_notifications = new Dictionary<string, ZalnoviaNotification>();
		
		// Unsubscribed in OnDestroy, so a destroyed instance stops handling platform notification
		// events.
		EtceteraAndroidManager.notificationReceivedEvent += AndroidNotificationReceivedEvent;
    }

    private void OnDestroy()
    {
		EtceteraAndroidManager.notificationReceivedEvent -= AndroidNotificationReceivedEvent;
    }
    
    public static Action<Dictionary<string, string>> NotificationReceived = null;

    public static void RegisterForLocalNotifications()
    {
	}
	
	public static void AddLocalNotification(ZalnoviaNotificationDef def)
	{
		if(def == null)
			return;
		// A dictionary is built even when there are no parameters, so the overload below always
		// receives non-null extra data and always encodes it.
		Dictionary<string, string> extraData = new Dictionary<string, string>();
		if(def.m_parameters != null)
		{
			for(int i=0; i<def.m_parameters.Length; i++)
			{
				// Dictionary.Add throws on a repeated or null key, so each parameter key must be
				// unique and non-null.
				extraData.Add (def.m_parameters[i].m_sKey, def.m_parameters[i].m_sValue);
			}
		}
		ZalnoviaNotifications.AddLocalNotification(def.m_sNotificationName, def.m_sTitle, def.m_sBody, def.m_nFireSecondsFromNow, extraData, def.m_nBadgeNumber);
	}
	
    public static void AddLocalNotification(string sNotificationName, string sTitle, string sBody, long nFireSecondsFromNow, Dictionary<string, string> extraData = null, int nBadgeNumber = 1)
    {
		// Find or replace identical notification
		ZalnoviaNotification notif = null;
		// The name is the identity: a new name gets a fresh entry, while a known name reuses its
		// entry and cancels the notification scheduled before.
		if(!HutchSingleton<ZalnoviaNotifications>.Get.m_notifications.ContainsKey(sNotificationName))
		{
			notif = new ZalnoviaNotification();
			HutchSingleton<ZalnoviaNotifications>.Get.m_notifications.Add(sNotificationName, notif);
		}
		else
		{
			notif = HutchSingleton<ZalnoviaNotifications>.Get.m_notifications[sNotificationName];
			EtceteraAndroid.cancelNotification(notif.m_nAndroidNotificationID);
		}
		
		// One new notification definition
		AndroidNotificationConfiguration definition = new AndroidNotificationConfiguration(nFireSecondsFromNow, sTitle, sBody, sTitle);
		
		if(extraData != null)
		{
			// The largeIcon and smallIcon keys set the icons and also stay in the JSON extra data
			// along with every other key.
			if(extraData.ContainsKey("largeIcon"))
				definition.largeIcon = extraData["largeIcon"];
			if(extraData.ContainsKey("smallIcon"))
				definition.smallIcon = extraData["smallIcon"];	
			definition.extraData = Json.jsonEncode(extraData);
		}
		definition.color = 0;
		// The new platform ID overwrites the one held in the entry, and later cancellation by name
		// uses this ID.
		notif.m_nAndroidNotificationID = EtceteraAndroid.scheduleNotification(definition);
		
		// Appends the ID to the saved list: with a count of 2 it is stored at LiveNotificationID2
		// and the count becomes 3. Replacing a named notification appends again and leaves the old
		// ID's slot in place.
		int nNotifCount = ZalnoviaPlayerPrefs.GetInt(ZalnoviaNotifications.m_sAndroidNumLiveNotifsKey, 0);
		ZalnoviaPlayerPrefs.SetInt(ZalnoviaNotifications.m_sAndroidLiveNotifIDBaseKey + nNotifCount, notif.m_nAndroidNotificationID);
		ZalnoviaPlayerPrefs.SetInt(ZalnoviaNotifications.m_sAndroidNumLiveNotifsKey, ++nNotifCount);
		
		HutchCore.Log("ZalnoviaNotifications: Scheduled local notification: " + sTitle + " : " + sBody + " in " + nFireSecondsFromNow + " seconds.");
	}
	
	public static void RemoveLocalNotification(string sNotificationName)
	{
		// Check if we have one first
		if(!HutchSingleton<ZalnoviaNotifications>.Get.m_notifications.ContainsKey(sNotificationName))
		{
			return;
		}
		
		// Find the notif kdef in our list
		ZalnoviaNotification notif = HutchSingleton<ZalnoviaNotifications>.Get.m_notifications[sNotificationName];
		
		// Remove the pref registration of this notif ID
		int nNotifCount = ZalnoviaPlayerPrefs.GetInt(ZalnoviaNotifications.m_sAndroidNumLiveNotifsKey);
		// The matching slot is deleted but the count is not reduced. The list keeps a gap, which
		// RemoveAllLocalNotifications later reads as -1 and skips.
		for(int n=0; n<nNotifCount; n++)
		{
			int nAndroidNotifID = ZalnoviaPlayerPrefs.GetInt(ZalnoviaNotifications.m_sAndroidLiveNotifIDBaseKey + n, -1);
			if(nAndroidNotifID == notif.m_nAndroidNotificationID)
			{
				ZalnoviaPlayerPrefs.DeleteKey(ZalnoviaNotifications.m_sAndroidLiveNotifIDBaseKey + n);
			}
		}
		
		// Cancel it
		EtceteraAndroid.cancelNotification(notif.m_nAndroidNotificationID);
		
		// Stop knowing about it
		HutchSingleton<ZalnoviaNotifications>.Get.m_notifications.Remove(sNotificationName);
	}
	
	public static void RemoveAllLocalNotifications()
	{
		// Walks every saved slot, including IDs from earlier sessions, and cancels each ID still
		// present. Deleted slots read as -1 and are passed over.
		int nNotifCount = ZalnoviaPlayerPrefs.GetInt(ZalnoviaNotifications.m_sAndroidNumLiveNotifsKey);
		for(int n=0; n<nNotifCount; n++)
		{
			int nAndroidNotifID = ZalnoviaPlayerPrefs.GetInt(ZalnoviaNotifications.m_sAndroidLiveNotifIDBaseKey + n, -1);
			if(nAndroidNotifID != -1)
			{
				ZalnoviaPlayerPrefs.DeleteKey(ZalnoviaNotifications.m_sAndroidLiveNotifIDBaseKey + n);
				EtceteraAndroid.cancelNotification(nAndroidNotifID);
			}
		}
		// Resetting the count makes the next scheduled notification start again at slot 0.
		ZalnoviaPlayerPrefs.SetInt(ZalnoviaNotifications.m_sAndroidNumLiveNotifsKey, 0);
		HutchSingleton<ZalnoviaNotifications>.Get.m_notifications.Clear();
	}
    
    /// <summary>
    /// Checks for pending notifications through the plugin and then cancels every saved and known
    /// notification, so this call clears all outstanding ones.
    /// </summary>
    public static void ProcessReceivedNotifications()
    {
		// Check if we have any pending legacy notifications that triggered a new install
		EtceteraAndroid.checkForNotifications();
		
		// Remove any persistent notifications (since user has engaged in console)
		ZalnoviaNotifications.RemoveAllLocalNotifications();
    }
	
	private static void AndroidNotificationReceivedEvent(string sExtraData)
	{
		// Empty or null payloads are ignored. Otherwise the JSON object is decoded and each value
		// is converted to a string, so a number 3 becomes "3", and the result goes to
		// NotificationReceived if there is a subscriber.
		if(!string.IsNullOrEmpty(sExtraData))
		{
			HutchCore.Log("ZalnoviaNotifications: Local notification was received: " + sExtraData);
			
			Dictionary<string, string> extraData = new Dictionary<string, string>();
			foreach(KeyValuePair<string, object> entry in (Dictionary<string, object>)Json.jsonDecode(sExtraData))
				extraData.Add(entry.Key, Convert.ToString(entry.Value));
			if(ZalnoviaNotifications.NotificationReceived != null)
			{
				ZalnoviaNotifications.NotificationReceived(extraData);
			}
		}
    }
    
    public static bool UpdateTile(string sTileName, string[] textParams = null)
    {    
        // Returns false for every tile name and parameter set.
        return false;
    }
}
