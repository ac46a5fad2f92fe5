/*
 * A static PlayerPrefs-style facade over a local Prefs store named "user" and an optional cloud
 * provider. Awake creates the local store, starts saving it at the end of any frame where it is
 * dirty, and raises RequestCloudPrefsInstance so listeners can register a provider through
 * SetCloudPrefsInstance. Writes always reach local storage and reach the cloud only when a
 * provider exists, is available, UseCloud is on, the per-call flag allows it and the key is valid.
 * Reads use the cloud when it has the key, or always when local fall-through is off, and otherwise
 * read local. MarkUnresolved switches cloud use off until a resolve call switches it back on.
 */
using System;
using System.Collections;
using UnityEngine;

// PlayerPrefs-like interface with optional
// cloud backup.

public sealed class ZalnoviaPlayerPrefs : HutchSingleton<ZalnoviaPlayerPrefs> {
	// Cloud prefs provider needed?
	public interface ICloudPrefsProvider {
		// Properties
		bool IsAvailable { get; }
		bool IsSignedIn { get; }

		// Information
		bool IsValidKey( string key );
		bool HasKey( string key );

		// Setters
		void SetInt( string key, int value );
		void SetBool( string key, bool value );
		void SetFloat( string key, float value );
		void SetString( string key, string value );

		// Getters
		int GetInt( string key, int defaultValue = 0 );
		bool GetBool( string key, bool defaultValue = false );
		float GetFloat( string key, float defaultValue = 0.0f );
		string GetString( string key, string defaultValue = "" );

		// Deletion
		void Delete( string key );
		void DeleteAll();

		// Synchronization
		void Sync();

		// Conflict resolution
		void ResolveConflictTakeCloudPrefs();
		void ResolveConflictTakeLocalPrefs();		
	}

	// Logging
	public const string	k_sPlayerPrefsChannel = "PlayerPrefs";

	// Internals
	private const string k_sLocalPrefsName = "user";

	// Events
	public static event Action RequestCloudPrefsInstance;

	[NonSerialized]
	public Action			CloudPrefsConflictEvent = null;

	[NonSerialized]
	public Action			PrefsUpdatedEvent = null;

	// Properties
	public static Prefs LocalPrefs {
		get { return g_localPrefs; }
	}

	/// <summary>
	/// Global cloud switch checked by every get, set, delete and sync path; the two resolve calls
	/// check only IsAvailable.
	/// </summary>
	public static bool UseCloud {
		get { return g_bUseCloudIfAvailable; }
		set { g_bUseCloudIfAvailable = value; }
	}

	/// <summary>
	/// When true, a key missing from the cloud is read from local storage; when false, the cloud
	/// answers every read, so a missing key yields the cloud's default.
	/// </summary>
	public static bool UseLocalFallThru {
		get { return g_bUseLocalFallThru; }
		set { g_bUseLocalFallThru = value; }
	}

	public static bool ConflictInProgress{ 
		set { g_bConflictInProgress = value; } 
		get { return g_bConflictInProgress; }
	}

	/// <summary>
	/// Replaces any earlier provider; passing null turns off every cloud path.
	/// </summary>
	public static void SetCloudPrefsInstance( ICloudPrefsProvider instance ) {
		g_cloudProvider = instance;
	}

	// Set/get value of preference given key. Keys are strings - maximum length is unknown.
	public static void SetInt( string key, int value, bool bUseCloudIfAvailable = true ) {
		// Nothing is stored when Get is null, and every static accessor except BackupTo and
		// RestoreFrom returns the same way.
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		// All four cloud conditions must hold before the cloud write; the local write below always
		// runs, so local storage holds every accepted set. For example, after MarkUnresolved only
		// local storage changes.
		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable && g_cloudProvider.IsValidKey( key ) ) {
				g_cloudProvider.SetInt( key, value );
			}
		}

		g_localPrefs.SetInt( key, value );
	}

	public static void SetBool( string key, bool value, bool bUseCloudIfAvailable = true ) {
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable && g_cloudProvider.IsValidKey( key ) ) {
				g_cloudProvider.SetBool( key, value );
			}
		}

		g_localPrefs.SetBool( key, value );
	}

	public static void SetFloat( string key, float value, bool bUseCloudIfAvailable = true ) {
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable && g_cloudProvider.IsValidKey( key ) ) {
				g_cloudProvider.SetFloat( key, value );
			}
		}

		g_localPrefs.SetFloat( key, value );
	}

	public static void SetString( string key, string value, bool bUseCloudIfAvailable = true ) {
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable && g_cloudProvider.IsValidKey( key ) ) {
				g_cloudProvider.SetString( key, value );
			}
		}

		g_localPrefs.SetString( key, value );
	}

	public static int GetInt( string key, int nDefaultValue = 0, bool bUseCloudIfAvailable = true ) {
		if ( ZalnoviaPlayerPrefs.Get == null ) return nDefaultValue;

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable ) {
				// With fall-through on and the key missing in the cloud, the local value or
				// nDefaultValue is returned; with fall-through off, the cloud's GetInt is returned
				// even for a missing key.
				if ( g_cloudProvider.HasKey( key ) || !g_bUseLocalFallThru ) {
					return g_cloudProvider.GetInt( key, nDefaultValue );
				}
			}
		}

		int nValue = g_localPrefs.GetInt( key, nDefaultValue );

		return nValue;
	}

	public static bool GetBool( string key, bool bDefaultValue = false, bool bUseCloudIfAvailable = true ) {
		if ( ZalnoviaPlayerPrefs.Get == null ) return bDefaultValue;

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable ) {
				if ( g_cloudProvider.HasKey( key ) || !g_bUseLocalFallThru ) {
					return g_cloudProvider.GetBool( key, bDefaultValue );
				}
			}
		}

		bool bValue = g_localPrefs.GetBool( key, bDefaultValue );

		return bValue;
	}

	public static float GetFloat( string key, float fDefaultValue = 0.0f, bool bUseCloudIfAvailable = true ) {
		if ( ZalnoviaPlayerPrefs.Get == null ) return fDefaultValue;

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable ) {
				if ( g_cloudProvider.HasKey( key ) || !g_bUseLocalFallThru ) {
					return g_cloudProvider.GetFloat( key, fDefaultValue );
				}
			}
		}

		float fValue = g_localPrefs.GetFloat( key, fDefaultValue );

		return fValue;
	}

	public static string GetString( string key, string sDefaultValue = "", bool bUseCloudIfAvailable = true ) {
		if ( ZalnoviaPlayerPrefs.Get == null ) return sDefaultValue;

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable ) {
				if ( g_cloudProvider.HasKey( key ) || !g_bUseLocalFallThru ) {
					return g_cloudProvider.GetString( key, sDefaultValue );
				}
			}
		}

		string sValue = g_localPrefs.GetString( key, sDefaultValue );

		return sValue;
	}

	// Returns true if key exists in the preferences.
	public static bool HasKey( string key, bool bUseCloudIfAvailable = true ) {
		if ( ZalnoviaPlayerPrefs.Get == null ) return false;

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable ) {
				// With fall-through off and the key missing in the cloud, this returns false even
				// if local storage has the key.
				if ( g_cloudProvider.HasKey( key ) || !g_bUseLocalFallThru ) {
					return g_cloudProvider.HasKey( key );
				}
			}
		}

		return g_localPrefs.HasKey( key );
	}

	// Removes entry with the provided key.
	public static void DeleteKey( string key, bool bUseCloudIfAvailable = true ) {
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable ) {
				// Unlike the setters, deletion does not check IsValidKey before calling the
				// provider.
				g_cloudProvider.Delete( key );
			}
		}

		g_localPrefs.DeleteKey( key );
	}

	// Removes all entries/keys from the preferences.	
	public static void DeleteAll( bool bUseCloudIfAvailable = true ) {
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			if ( bUseCloudIfAvailable ) {
				g_cloudProvider.DeleteAll();
			}
		}

		g_localPrefs.Clear();
	}

	// Save preferences (overwriting device ones)
	public static void CloudSync() {
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		HutchCore.Log( "ZalnoviaPlayerPrefs: CloudSync called", k_sPlayerPrefsChannel );

		// Local prefs are saved before the cloud sync, and the local save runs even when the cloud
		// is unavailable.
		g_localPrefs.Save( false );

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable && g_bUseCloudIfAvailable ) {
			g_cloudProvider.Sync();
		}
	}

	// Mark unresolved
	public static void MarkUnresolved() {
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		HutchCore.Log( "ZalnoviaPlayerPrefs: cloud-local prefs conflict - disabling cloud until resolved.", k_sPlayerPrefsChannel );

		// Turning UseCloud off routes every read and write to local storage until MarkResolved
		// runs.
		UseCloud = false;
		ConflictInProgress = true;
	}

	// Mark resolved
	public static void MarkResolved() {
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		HutchCore.Log( "ZalnoviaPlayerPrefs: conflict resolved - re-enabling cloud.", k_sPlayerPrefsChannel );

		UseCloud = true;
		ConflictInProgress = false;
	}

	// Resolve conflict using cloud
	public static void ResolveConflictTakeCloudPrefs() {
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		HutchCore.Log( "ZalnoviaPlayerPrefs: resolving conflict by taking CLOUD prefs.", k_sPlayerPrefsChannel );
		// MarkResolved runs first, so UseCloud is already back on when the provider applies its
		// side of the resolution.
		MarkResolved();

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable ) g_cloudProvider.ResolveConflictTakeCloudPrefs();
	}

	// Resolve conflict using local
	public static void ResolveConflictTakeLocalPrefs() {
		if ( ZalnoviaPlayerPrefs.Get == null ) return;

		HutchCore.Log( "ZalnoviaPlayerPrefs: resolving conflict by taking LOCAL prefs.", k_sPlayerPrefsChannel );
		MarkResolved();

		if ( g_cloudProvider != null && g_cloudProvider.IsAvailable ) g_cloudProvider.ResolveConflictTakeLocalPrefs();
	}

	// Backup and restore
	public static void BackupTo( string prefsName ) {
		// Copies the current local prefs into a separate store named prefsName and saves it;
		// g_localPrefs must already exist, which happens in Awake.
		Prefs backup = new Prefs( prefsName, false );
		backup.Copy( g_localPrefs );
		backup.Save( false );
	}

	public static void RestoreFrom( string prefsName ) {
		Prefs backup = new Prefs( prefsName, false );
		// Overwrites the local prefs with the named store and saves them at once rather than
		// waiting for AutoSave.
		g_localPrefs.Copy( backup );
		g_localPrefs.Save( false );
	}


	private void Awake() {
		// The local store is created before the cloud request, so setters and getters already work
		// while listeners register a provider.
		g_localPrefs = new Prefs( k_sLocalPrefsName, false );
		StartCoroutine( AutoSave() );

		// Handlers run synchronously here, so a provider set in a handler is already seen by the
		// availability log below.
		if ( RequestCloudPrefsInstance != null ) RequestCloudPrefsInstance();

		if ( g_cloudProvider == null ) {
		}

		HutchCore.Log( "ZalnoviaPlayerPrefs: Cloud storage is " + ( g_cloudProvider == null || !g_cloudProvider.IsAvailable ? "UNAVAILABLE" : "AVAILABLE" ), k_sPlayerPrefsChannel );
	}

	// Periodically save device prefs if dirty
	private IEnumerator AutoSave() {
		// Loops for the lifetime of the component and checks Dirty after every frame, so several
		// sets in one frame lead to a single save.
		for ( ; ; ) {
			yield return new WaitForEndOfFrame();

			if ( g_localPrefs.Dirty ) g_localPrefs.Save( false );
		}
	}

	private void OnApplicationPause( bool bPaused ) {
		if ( bPaused ) {
			// On pause the store is saved with true, while every other save in this class passes
			// false.
			g_localPrefs.Save( true );
		}
	}

	/// <summary>
	/// Static state shared by all calls: cloud use and local fall-through both start enabled.
	/// </summary>
	private static bool g_bUseCloudIfAvailable = true;
	private static bool g_bUseLocalFallThru = true;

	private static Prefs g_localPrefs;
	private static ICloudPrefsProvider g_cloudProvider;
	private static bool g_bConflictInProgress = false;
}
