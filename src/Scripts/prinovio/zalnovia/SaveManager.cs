/*
 * Loads the game's Save at startup and then writes it locally once per second. Load resets the
 * save when no save exists, when the stored version differs from kVersion, or when the local load
 * fails, and in that case records kVersion. It then starts SaveEverySecond, which AllowSave can
 * pause without stopping.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/*** Generic Save Manager ***/

[DebuggableClass(DebugPanelFlags.StaticOnly)]
public class SaveManager : HutchSaveManager<Save>
{
    public static readonly string kName = "rebelracing";
	/// <summary>
	/// Any stored version other than this one makes Load discard the existing save and reset it.
	/// </summary>
	private static readonly int kVersion = 9;

    private static bool m_allowSave = true;

    public SaveManager() : base() {}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The name must match the string passed to StartCoroutine for this call to stop the loop.
		StopCoroutine( "SaveEverySecond" );
	}

	public static void Load()
	{
		if (ms_instance != null)
		{
			// Reset if no save file or versions not matching
			bool needsReset = true;
			if (HasSave(kName))
			{
				int loadedVersion = ZalnoviaPlayerPrefs.GetInt( "SaveManagerVersion", 0, true );
				if( loadedVersion == kVersion )
				{
					if (LoadlLocal(kName))
					{
						needsReset = false;
					}
					else
					{
						Debug.LogError( "SaveManager:Load - unable to load version " + loadedVersion + " save file!" );
					}
				}
				else
				{
					Debug.Log( "SaveManager:Load - version changed from " + loadedVersion + " to " + kVersion + ", resetting!" );
				}
			}

			if( needsReset )
			{
				ResetLocal(kName);
				ZalnoviaPlayerPrefs.SetInt( "SaveManagerVersion", kVersion, true );
			}

			// Regularly serialize to store app backgrounding
			ms_instance.StartCoroutine("SaveEverySecond");
		}
	}

    public static void AllowSave(bool allowSave)
    {
        m_allowSave = allowSave;

    }
	System.Collections.IEnumerator SaveEverySecond() 
	{
		while (true)
		{
			yield return new WaitForSecondsRealtime(1.0f);
            if (m_allowSave)
			    SaveLocalAsync(kName);
		}
	}
}
