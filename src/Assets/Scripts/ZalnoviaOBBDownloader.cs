/*
 * Makes sure an Android build has its expansion (OBB) data and that its listed streaming assets
 * are copied into persistent storage before the game starts; on other platforms it starts the game
 * at once. Awake lays out the progress and animation rectangles. Start treats any APK over 50 MB
 * in the data folder as a full build and starts right away. Otherwise it either extracts at once,
 * if the main OBB path resolves, or requests a download and polls for it once a second. Extraction
 * walks a list file whose first line is a date while OnGUI draws a background, a frame animation
 * and a progress bar, and StartGame ends the flow by loading the start scene and raising
 * StartGameEvent.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Inspector attribute with a header and a subtitle; the shorter constructors chain to the
/// two-argument one and pass empty strings.
/// </summary>
public class ZalnoviaInspectorDivider : PropertyAttribute {
	public string header;
	public string subtitle;

	public ZalnoviaInspectorDivider( string header, string subtitle ) {}
	public ZalnoviaInspectorDivider( string header ) : this( header, string.Empty ) {}
	public ZalnoviaInspectorDivider() : this( string.Empty, string.Empty ) {}
}

public class ZalnoviaOBBDownloader : MonoBehaviour {

	/// <summary>
	/// List file read from streamingAssetsPath and compared with the copy under
	/// persistentDataPath/StreamingAssets to decide whether extraction is needed.
	/// </summary>
	private const string		k_sExtractListFile = "AndroidExtractList.txt";
	/// <summary>
	/// Seconds each animation frame stays on screen; at 0.25 the animation runs at 4 frames per
	/// second.
	/// </summary>
	private const float			k_fExtractFrameTime = 0.25f;

	/// <summary>
	/// Start sets this to true, then clears it when it finds an APK larger than 50 MB.
	/// </summary>
	public static bool			g_bIsSplitBinaryBuild = false;

	[NonSerialized]
	public static Action		StartGameEvent = null;

	public Texture2D			m_background = null;
	/// <summary>
	/// Width-to-height ratio that OnGUI uses to scale the background so it covers the whole screen.
	/// </summary>
	public float				m_backgroundAspect = 1.5f;
	/// <summary>
	/// When empty, StartGame loads no scene and only raises StartGameEvent.
	/// </summary>
	public string 				m_startSceneName = string.Empty;

	public Texture2D[]		m_extractAnimation = null;

	public bool				m_bNeverSleep = true;
	public bool				m_bDownloadLogging = true;
	public bool				m_bExtractLogging = true;

	private string			m_expansionPath = null;

	/// <summary>
	/// True while DownloadOBB is polling; OnApplicationPause uses it to request the download again
	/// on resume.
	/// </summary>
	private bool			m_bDownloading = false;
	private bool			m_bExtracting = false;

	/// <summary>
	/// A 1x1 texture that DrawBox recolours before each box is drawn.
	/// </summary>
	private Texture2D		m_boxTexture = null;

	private Rect			m_extractAnimRect;
	private int				m_nExtractFrameIndex = 0;
	/// <summary>
	/// Starts at MinValue so the first OnGUI call during extraction advances the frame at once.
	/// </summary>
	private float			m_fExtractFrameTimer = Single.MinValue;
	private int				m_nExtractTotalFiles = 0;
	private int				m_nExtractNumFilesDone = 0;

	private Rect			m_progressBox;
	private Rect			m_progressBack;
	private Rect			m_progressBar;

	void Awake() {
		if ( m_bNeverSleep ) Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Off Android there is nothing to download, so the game starts and this component removes
		// itself.
		if ( !GooglePlayDownloader.RunningOnAndroid() ) {
			StartGame();
			Destroy( this );
			return;
		}

		m_expansionPath = GooglePlayDownloader.GetExpansionFilePath();
		// With no expansion path, Awake returns before the box texture and the rectangles are set
		// up.
		if ( m_expansionPath == null ) {
			HutchCore.LogError( "ZalnoviaOBBDownloader: No external storage!" );
			return;
		}

		m_boxTexture = new Texture2D( 1, 1 );

		if ( m_extractAnimation != null && m_extractAnimation.Length > 0 ) {
			float fAnimSize = m_extractAnimation[0].width;
			float fAnimDisplaySize = Screen.height * 0.05f;
			// Square 5% of the screen height tall, placed 4 px left of the progress box at the
			// same height; on 1920x1080 it is 54 px square at x = 480 - 54 - 4 = 422, y = 864.
			m_extractAnimRect = new Rect( Screen.width * 0.25f - fAnimDisplaySize - 4.0f, Screen.height * 0.8f, fAnimDisplaySize, fAnimDisplaySize );
		}

		// The box spans the middle half of the screen at 80% height, the back is inset 2 px on
		// each side, and the bar starts as wide as the back until OnGUI narrows it.
		m_progressBox = new Rect( Screen.width * 0.25f, Screen.height * 0.8f, Screen.width * 0.5f, Screen.height * 0.05f );
		m_progressBack = new Rect( m_progressBox.x + 2.0f, m_progressBox.y + 2.0f, m_progressBox.width - 4.0f, m_progressBox.height - 4.0f );
		m_progressBar = new Rect( m_progressBack.x, m_progressBack.y, m_progressBack.width, m_progressBack.height );
	}

	void Start() {
		if ( m_bDownloadLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: Performing split binary check" );

		g_bIsSplitBinaryBuild = true;

		string[] files = Directory.GetFiles( Application.dataPath );
		foreach ( string file in files ) {
			if ( file.EndsWith( "apk" ) ) {
				FileInfo info = new FileInfo( file );
				if ( m_bDownloadLogging ) HutchCore.Log( "APK file " + file + " size: " + info.Length );
				// 50 * 1024 * 1024 = 52,428,800 bytes; an APK larger than this counts as a full
				// build, so the game starts without any OBB handling.
				if ( info.Length > 50 * 1024 * 1024 ) {
					g_bIsSplitBinaryBuild = false;
					StartGame();
					return;
				}
			}
		}

		if ( m_bDownloadLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: Split binary build so performing download check" );

		string sOBBPath = GooglePlayDownloader.GetMainOBBPath( m_expansionPath );
		if ( sOBBPath != null ) {
			ExtractOBBStreamingAssets();
		} else {
			if ( m_bDownloadLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: Starting OBB download..." );

			StartCoroutine( DownloadOBB() );
		}
	}

	IEnumerator DownloadOBB() {
		GooglePlayDownloader.FetchOBB();

		m_bDownloading = true;

		if ( m_bDownloadLogging ) {
			HutchCore.Log( "ZalnoviaOBBDownloader: Downloading OBB..." );
			HutchCore.Log( "ZalnoviaOBBDownloader: expansionPath=" + m_expansionPath );
		}

		GooglePlayDownloader.PrintOBBData();

		string sMainPath = null;
		// Polls every second until GetMainOBBPath returns a path, and only then ends the loop.
		do { 
			yield return new WaitForSeconds( 1 ); // wait for our JavaWrapper to grab the APK extension
			sMainPath = GooglePlayDownloader.GetMainOBBPath( m_expansionPath );
		} while ( sMainPath == null );

		yield return null;

		m_bDownloading = false;

		if ( m_bDownloadLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: OBB download complete." );

		ExtractOBBStreamingAssets();
	}

	void OnGUI() {
		if ( m_background ) {
			// Draw background image for landscpape or portrait mode
			float fHeight = Mathf.Max( Screen.width / m_backgroundAspect, Screen.height );
			float fWidth = fHeight * m_backgroundAspect;
			float fX = ( Screen.width - fWidth ) * .5f;
			float fY = ( Screen.height - fHeight ) * .5f;

			GUI.DrawTexture( new Rect( fX, fY, fWidth, fHeight ), m_background, ScaleMode.StretchToFill );
		}

		if ( m_bExtracting ) {
			// Draw an animation during extraction
			if ( m_extractAnimation != null && m_extractAnimation.Length > 0 ) {
				GUI.DrawTexture( m_extractAnimRect, m_extractAnimation[m_nExtractFrameIndex] );

				// Advances at most once per k_fExtractFrameTime and wraps back to frame 0 after
				// the last frame.
				if ( Time.time > m_fExtractFrameTimer ) {
					m_nExtractFrameIndex++;
					if ( m_nExtractFrameIndex >= m_extractAnimation.Length ) m_nExtractFrameIndex = 0;

					m_fExtractFrameTimer = Time.time + k_fExtractFrameTime;
				}
			}

			// The fraction is 0 when the total is zero or negative; with 3 of 12 files done it is
			// 0.25, so the bar covers a quarter of the back.
			float fNumFilesFraction = ( m_nExtractTotalFiles <= 0 ) ? 0.0f : ( (float)m_nExtractNumFilesDone / (float)m_nExtractTotalFiles );
			m_progressBar.width = m_progressBack.width * fNumFilesFraction;

			// Drawn in this order so each later box paints over the one before it.
			DrawBox( m_progressBox, Color.grey );
			DrawBox( m_progressBack, Color.black );
			DrawBox( m_progressBar, Color.red );
		}
	}

	void DrawBox( Rect rect, Color color ) {
		// Forces full opacity, rewrites the shared texture's single pixel, and makes it the box
		// style background. This changes GUI.skin.box for every later GUI.Box call, and GUI.color
		// is reset so no tint alters the colour.
		color.a = 1.0f;
		m_boxTexture.SetPixel( 0, 0, color );
		m_boxTexture.Apply();
		GUI.color = Color.white;
		GUI.skin.box.normal.background = m_boxTexture;
		GUI.Box( rect, GUIContent.none );
	}

	void OnApplicationPause( bool bPaused ) {
		if ( bPaused == false ) {
			// On resume the fetch is requested again, but only while a download is still being
			// polled.
			if ( m_bDownloading ) GooglePlayDownloader.FetchOBB();
		}
	}

	void ExtractOBBStreamingAssets() {
		if ( m_bExtractLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: Extracting streaming assets...");
		StartCoroutine( ExtractFileList( k_sExtractListFile ) );
	}

	private IEnumerator ExtractFileList( string sFile ) {
		string sURL = Application.streamingAssetsPath + "/" + sFile;
		if ( m_bExtractLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: Looking for extract list file " + sURL );
		WWW www = new WWW( sURL );
		yield return www;
		if ( string.IsNullOrEmpty( www.error ) && www.text != null ) {
			string[] sLines = www.text.Split( new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries );

			// We are keying off extract list date vs last time we extracted
			bool bOBBExtractFileIsNew = true;

			string existingPath = Application.persistentDataPath + "/StreamingAssets/" + sFile;
			if( File.Exists( existingPath ) ) {

				// Extraction is skipped only when a local list exists and its first-line date is
				// the same as or later than the packaged date.
				DateTime serverFileDateTime = Convert.ToDateTime( sLines[0] );
				// If reading the local list or parsing its date throws, the list stays marked as
				// new and every file is extracted again.
				try {
					using( StreamReader oldfile = new StreamReader( existingPath ) ) {
						string firstLine = oldfile.ReadLine();

						DateTime localFileDateTime = Convert.ToDateTime(firstLine);
						if( m_bExtractLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: comparing obb extract list date " + serverFileDateTime + " vs local file date " + localFileDateTime );

						if( serverFileDateTime.ToUniversalTime() <= localFileDateTime.ToUniversalTime() )
							bOBBExtractFileIsNew = false;
					}
				} catch( Exception ) {
				}
			}

			if( bOBBExtractFileIsNew ) {
				m_bExtracting = true;

				// The first line is the date, so it is left out of the file count.
				m_nExtractTotalFiles = sLines.Length - 1;
				m_nExtractNumFilesDone = 0;

				// The whole persistent StreamingAssets folder is deleted first, so files that are
				// no longer listed do not survive.
				if( Directory.Exists( Application.persistentDataPath + "/StreamingAssets" ) ) {
					Directory.Delete( Application.persistentDataPath + "/StreamingAssets", true );
				}

				// Files are extracted one at a time, each waiting for its coroutine, and the
				// counter rises even when a file fails.
				for( int i = 1; i < sLines.Length; i++ ) {
					yield return StartCoroutine( ExtractFile( sLines[i] ) );
					m_nExtractNumFilesDone++;
				}

				m_bExtracting = false;
			}
		}
		// Reached whether or not extraction ran or the list loaded, so the game always continues
		// from here.
		StartGame();
	}

	private IEnumerator ExtractFile( string sFile ) {
		string sURL = Application.streamingAssetsPath + "/" + sFile;

		if ( m_bExtractLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: extracting file " + sURL + "..." );

		WWW www = new WWW( sURL );
		yield return www;
		// When there are no bytes, only a log line is written, and the WWW object is disposed in
		// both cases.
		if ( www.bytes != null ) {
			// The file's relative path is kept under persistentDataPath/StreamingAssets, and any
			// missing directories are created before writing.
			string savePath = Application.persistentDataPath + "/StreamingAssets/" + sFile;
			string sDirPath = Path.GetDirectoryName( savePath );

			if ( m_bExtractLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: saving file " + savePath + "..." );

			if( !Directory.Exists( sDirPath ) ) {
				Directory.CreateDirectory( sDirPath );
			}
			File.WriteAllBytes( savePath, www.bytes );
			if ( m_bExtractLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: " + sFile + " successfully extracted." );
		} else {
			if ( m_bExtractLogging ) HutchCore.Log( "ZalnoviaOBBDownloader: " + sFile + " extraction failed." );
		}
		www.Dispose();
	}

	void StartGame() {
		HutchCore.Log( Time.realtimeSinceStartup + ": ZalnoviaOBBDownloader - Sys memory size = " + SystemInfo.systemMemorySize ); 
		// Devices that report 640 MB of system memory or less get a divisor of 16 before the scene
		// loads.
		if ( SystemInfo.systemMemorySize <= 640 ) {
			HutchCore.SetLibGCFreeSpaceDivisor( 16 );
		}

		if ( !string.IsNullOrEmpty( m_startSceneName ) ) SceneManager.LoadScene( m_startSceneName );

		if ( StartGameEvent != null ) StartGameEvent();
	}
}
