/*
 * Opens the Android email composer through EtceteraAndroid, optionally with a text file of
 * metadata attached. The four public overloads all lead into one private Send, and the Hashtable
 * overloads JSON-encode the body or metadata first. When device details are requested, a JSON
 * object is built from manufacturer, model, OS, CPU, GPU, memory, shader level and bundle version,
 * and it is prepended to the metadata. The result is written to metadata.txt under
 * Application.persistentDataPath, and that path is passed to the composer.
 */
using System.IO;
using System.Collections;
using Prime31;
using UnityEngine;

public static class ZalnoviaEmail
{
	private const string k_sMetadataFilename = "metadata.txt";
	
	public enum EmailStatus
	{
		kSent,
		kEmailClientUnavailble
	}
	
    public static ZalnoviaEmail.EmailStatus Send(string sEmailAddress, string sSubject, string sBody, bool bIncludeDeviceDetails = false)
    {
		return ZalnoviaEmail.Send(sEmailAddress, sSubject, sBody, null, bIncludeDeviceDetails);
	}
	
	public static ZalnoviaEmail.EmailStatus Send(string sEmailAddress, string sSubject, Hashtable jsonBody, bool bIncludeDeviceDetails = false)
	{
		return ZalnoviaEmail.Send(sEmailAddress, sSubject, Json.jsonEncode(jsonBody), null, bIncludeDeviceDetails);
	}
	
	public static ZalnoviaEmail.EmailStatus SendWithMetadata(string sEmailAddress, string sSubject, string sBody, string sMetadata, bool bIncludeDeviceDetails = false)
	{
		return ZalnoviaEmail.Send(sEmailAddress, sSubject, sBody, sMetadata, bIncludeDeviceDetails);
	}
	
	public static ZalnoviaEmail.EmailStatus SendWithMetadata(string sEmailAddress, string sSubject, string sBody, Hashtable jsonMetadata, bool bIncludeDeviceDetails = false)
	{
		return ZalnoviaEmail.Send(sEmailAddress, sSubject, sBody, Json.jsonEncode(jsonMetadata), bIncludeDeviceDetails);
	}
	
	private static ZalnoviaEmail.EmailStatus Send(string sEmailAddress, string sSubject, string sBody, string sMetaData  = null, bool bIncludeDeviceDetails = false)
	{
		// An attachment is made whenever device details are asked for or the metadata is
		// non-empty. With neither, the composer opens with no attachment.
		if(bIncludeDeviceDetails || !string.IsNullOrEmpty(sMetaData))
		{
			if(string.IsNullOrEmpty(sMetaData))
				sMetaData = string.Empty;
			
			// Device details go first with no separator, so with metadata {"a":1} the file holds
			// the device JSON object followed immediately by {"a":1}.
			if(bIncludeDeviceDetails)
				sMetaData = ZalnoviaEmail.GetDeviceDetailsMetadata() + sMetaData;
			
			ZalnoviaEmail.CreateTextAttachment(ZalnoviaEmail.k_sMetadataFilename, sMetaData);
			EtceteraAndroid.showEmailComposer(sEmailAddress, sSubject, sBody, false, Application.persistentDataPath + "/" + ZalnoviaEmail.k_sMetadataFilename);
		}
		else
		{
			EtceteraAndroid.showEmailComposer(sEmailAddress, sSubject, sBody, false);
		}
		// Both paths return kSent, so callers never receive kEmailClientUnavailble from this
		// method.
		return ZalnoviaEmail.EmailStatus.kSent;
	}

    private static void CreateTextAttachment(string sFilename, string sContents)
    {
		sFilename = Application.persistentDataPath + "/" + sFilename;
		
        // Each call replaces the file, so every email uses the one attachment path and carries
        // only the latest metadata.
        if(File.Exists(sFilename))
            File.Delete(sFilename);
        
		File.WriteAllText(sFilename, sContents);
    }

	private static string GetDeviceDetailsMetadata()
	{
		Hashtable ht = new Hashtable();
		ht.Add("manufacturer", HutchCore.g_sManufacturer);
		ht.Add("model", HutchCore.g_sModel);
		ht.Add("device", SystemInfo.deviceModel);
		ht.Add("os", SystemInfo.operatingSystem);
		ht.Add("cpu", SystemInfo.processorType + "(x" + SystemInfo.processorCount + ")");
		ht.Add("gpu", SystemInfo.graphicsDeviceName);
		ht.Add("sysmem", SystemInfo.systemMemorySize.ToString());
		ht.Add("graphicsmem", SystemInfo.graphicsMemorySize.ToString());
		ht.Add("shaderlevel", SystemInfo.graphicsShaderLevel.ToString());
		ht.Add("version", HutchCore.GetBundleVersion());
		
		return Json.jsonEncode(ht);
	}
	
}
