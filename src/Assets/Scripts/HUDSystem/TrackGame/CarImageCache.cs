/*
 * Hands out car sprites to UI callers through callbacks, and keeps every loaded sprite for the
 * rest of the session. A request first tries a custom capture for the saved car, read from a PNG
 * under the temporary cache path. Otherwise it falls back to a resource named after the car model
 * plus a panel or thumbnail suffix. When a getter returns a key, the sprite arrives later through
 * the callback with that key, even on a cache hit. Save resets empty the cache, and car removal
 * drops that car's custom entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// Class to manage loading and caching of sprites to render cars with in the UI
/// Cached sprites will live for the session of the app
/// </summary>
public class CarImageCache : EventSubscriber
{
    /// <summary>
    /// Keys are either the saved car ID plus _Panel or _Thumb for custom captures, or the model
    /// name plus the same suffix for defaults.
    /// </summary>
    private Dictionary<string, Sprite> m_cachedSprites = new Dictionary<string, Sprite>();

    const string kPanelSuffix = "_Panel";
    const string kThumbnailSuffix = "_Thumb";

    /// <summary>
    /// Exposes the live dictionary, not a copy.
    /// </summary>
    public Dictionary<string, Sprite> CachedSprites
    {
        get { return m_cachedSprites; }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Subscribe()
    {
        base.Subscribe();
        SubscribeTo(GameEventCode.Save_Reset, OnSaveReset);
        SubscribeTo(GameEventCode.Car_Removed, OnCarRemoved);
    }

    /// <summary>
    /// Load the panel sprite for the given car
    /// filter on GUID first to see if we have a custom paintjob - otherwise falls back to using the modelname as an index into our resources
    /// </summary>
    public string GetPanel(GUID savedCarID, GUID carDataGuid, System.Action<string, Sprite> callback)
    {
        // This literal format must match the one OnCarRemoved uses to find this car's cached
        // panel.
        return LoadCapture(savedCarID, carDataGuid, "Panels", "{0}_Panel", kPanelSuffix, callback);
    }


    /// <summary>
    /// Load the thumb sprite for the given car
    /// filter on GUID first to see if we have a custom paintjob - otherwise falls back to using the modelname as an index into our resources
    /// </summary>
    public string GetThumbnail(GUID savedCarID, GUID carDataGuid, System.Action<string, Sprite> callback)
    {
        return LoadCapture(savedCarID, carDataGuid, "Thumbnails", "{0}_Thumb", kThumbnailSuffix, callback);
    }

    private void OnSaveReset(System.Enum evt, object parameter)
    {
        m_cachedSprites.Clear();

        // Unloads assets no longer referenced now that the cache has dropped its sprites.
        Resources.UnloadUnusedAssets();

        m_debugPanelScrollPos = Vector2.zero;
    }

    /// <summary>
    /// The event parameter must be the removed car's save data; any other value only logs an error.
    /// </summary>
    private void OnCarRemoved(System.Enum evt, object parameter)
    {
        Save.CarSaveData removedCarSaveData = parameter as Save.CarSaveData;
        if (removedCarSaveData != null)
        {
            // remove the cached panel and thumbnail
            GUID removedCarID = removedCarSaveData.ID;
            // Only the ID-based custom captures are removed; model-based default sprites stay
            // cached for other cars of the same model.
            string panelKey = string.Format("{0}_Panel", removedCarID);
            string thumbnailKey = string.Format("{0}_Thumb", removedCarID);
            if (m_cachedSprites.ContainsKey(panelKey))
            {
                m_cachedSprites.Remove(panelKey);
            }
            if (m_cachedSprites.ContainsKey(thumbnailKey))
            {
                m_cachedSprites.Remove(thumbnailKey);
            }
        }
        else
        {
            Debug.LogError("CarImageCache:OnCarRemoved expected to receive a Save.CarSaveData parameter!");
        }
    }

    /// <summary>
    /// Returns the key the callback will be called with, or null when nothing will be delivered.
    /// </summary>
    private string LoadCapture(GUID savedCarID, GUID carDataGuid, string captureDirectory, string captureFilenameFormat, string captureFilenameSuffix, System.Action<string, Sprite> callback)
    {
        // An invalid saved car ID goes straight to the model's default resource.
        if (savedCarID.IsValid)
        {
            string captureFilename = string.Format(captureFilenameFormat, savedCarID);
            if (m_cachedSprites.ContainsKey(captureFilename))
            {
                // Even a cached sprite is delivered from a coroutine after the end of the frame,
                // never during this call.
                StartCoroutine(DelayedReturnCachedSprite(captureFilename, callback));

                // return
                return captureFilename;
            }
            else
            {
                try
                {
                    // Looks for temporaryCachePath/<directory>/<key>.png; e.g. a panel for saved
                    // car X is Panels/X_Panel.png.
                    string capturesPath = System.IO.Path.Combine(Application.temporaryCachePath, captureDirectory);
                    string capturePath = System.IO.Path.Combine(capturesPath, captureFilename + ".png");
                    if (System.IO.File.Exists(capturePath))
                    {
                        StartCoroutine(LoadCustomCaptureCoroutine(capturePath, captureFilename, callback));
                        return captureFilename;
                    }
                }
                catch (System.Exception e)
                {
                    // File system errors are logged, and the default resource is used instead.
                    Debug.LogException(e);
                }
            }
        }

        // Reached when the ID is invalid, no capture file exists, or checking for it threw.
        return LoadDefaultResource(carDataGuid, captureFilenameSuffix, callback);
    }

    private IEnumerator LoadCustomCaptureCoroutine(string filePath, string filename, System.Action<string, Sprite> callback)
    {
        bool waitingForResource = true;

        filePath = "file://" + filePath;
        HutchSingleton<Game>.Get.AsyncLoadDelegate.LoadWWW(filePath,
            (WWW loadedWWW) =>
            {
                if (loadedWWW != null)
                {
                    Texture2D tex = loadedWWW.texture;
                    // The sprite spans the whole texture, pivots at its centre and uses 100 pixels
                    // per unit.
                    Sprite outputSprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);

                    // Two overlapping requests for the same key can both load; the first sprite
                    // stored wins, and the second only reaches its own callback.
                    if (!m_cachedSprites.ContainsKey(filename))
                    {
                        m_cachedSprites.Add(filename, outputSprite);
                    }
                    callback(filename, outputSprite);
                }
                else
                {
                    // A failed load still calls back, with a null sprite.
                    callback(filename, null);
                }

                waitingForResource = false;
            });

        // Polling every frame keeps the coroutine alive until the load callback has run.
        while (waitingForResource)
        {
            yield return null;
        }
    }

    private string LoadDefaultResource(GUID carDataGuid, string resourceSuffix, System.Action<string, Sprite> callback)
    {
        // Returns null and never calls back when the car GUID is unknown.
        CarData carData = CarDatabase.GetByGuid(carDataGuid);
        if (carData != null)
        {
            string resourceName = carData.ModelName + resourceSuffix;
            if (m_cachedSprites.ContainsKey(resourceName))
            {
                StartCoroutine(DelayedReturnCachedSprite(resourceName, callback));
            }
            else
            {
                StartCoroutine(LoadDefaultResourceCoroutine(resourceName, callback));
            }
            return resourceName;
        }
        else
        {
            Debug.LogWarning("CarImageCache:LoadDefaultResource - unknown car data GUID " + carDataGuid);
            return null;
        }
    }

    /// <summary>
    /// Same flow as the custom capture load, but it goes through the resource loader and casts the
    /// loaded object to Texture2D.
    /// </summary>
    private IEnumerator LoadDefaultResourceCoroutine(string resourceName, System.Action<string, Sprite> callback)
    {
        bool waitingForResource = true;
        HutchSingleton<Game>.Get.AsyncLoadDelegate.LoadResource(resourceName,
            (Object loadedObject) =>
            {
                if (loadedObject != null)
                {
                    Texture2D tex = loadedObject as Texture2D;
                    Sprite outputSprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);

                    if (!m_cachedSprites.ContainsKey(resourceName))
                    {
                        m_cachedSprites.Add(resourceName, outputSprite);
                    }
                    callback(resourceName, outputSprite);
                }
                else
                {
                    callback(resourceName, null);
                }

                waitingForResource = false;
            });

        while (waitingForResource)
        {
            yield return null;
        }
    }

    private IEnumerator DelayedReturnCachedSprite(string cachedSpriteKey, System.Action<string, Sprite> callback)
    {
        // WaitForEndOfFrame holds delivery until the current frame's rendering has finished.
        yield return new WaitForEndOfFrame();
        callback(cachedSpriteKey, m_cachedSprites[cachedSpriteKey]);
    }

    // Debug
    private static Vector2 m_debugPanelScrollPos = Vector2.zero;
    /// <summary>
    /// Lists every cached key in a 150-pixel-high scroll view, or a placeholder line when the cache
    /// is empty; the scroll position is static and shared by all instances.
    /// </summary>
    private void RenderDebugPanel()
    {
        GUILayout.BeginVertical();
        if (m_cachedSprites.Count > 0)
        {
            GUILayout.Label(m_cachedSprites.Count + " sprites cached:");

            m_debugPanelScrollPos = GUILayout.BeginScrollView(m_debugPanelScrollPos, GUILayout.Height(150));
            foreach (KeyValuePair<string, Sprite> kvp in m_cachedSprites)
            {
                GUILayout.Label(kvp.Key);
            }
            GUILayout.EndScrollView();
        }
        else
        {
            GUILayout.Label("No sprites cached!");
        }
        GUILayout.EndVertical();
    }
}
