/*
 * Renders images of saved cars into PNG files under the temporary cache path: a square panel plus
 * a downsampled thumbnail, or a screen-sized screenshot. StartCapture parents the chosen camera to
 * the car, places it from its recorded default pose or a per-model override, and enables it; the
 * global post-render hook then reads the render texture, saves the files under the saved car's ID,
 * restores the camera's parent and clears the capture state. Only one capture can be pending at a
 * time. Game events keep the files in step with the save: reset deletes all, car removal deletes
 * that car's files, and an applied customisation recaptures its panel.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class CarImageCapture : EventSubscriber
{
    public const string kPanelDirectory = "Panels";             // Subdirectory for panel files.
    public const string kPanelFilenameFormat = "{0}_Panel";     // Filename format for panel files - uses save game guid.

    public const string kThumbnailDirectory = "Thumbnails";             // Subdirectory for thumbnail files.
    public const string kThumbnailFilenameFormat = "{0}_Thumb";     // Filename format for thumbnail files - uses save game guid.

    public const string kScreenShotDirectory = "Screenshots";                // Subdirectory for screenshot files.
    public const string kScreenShotFilenameFormat = "{0}_Screenshot";    // Filename format for screenshot files - uses save game guid.

    public const string kExtension = ".png";                    // File extension.
    public const string kExtensionSearchPattern = "*.png";

    [SerializeField]
    private Camera m_panelCamera;
    [SerializeField]
    private int m_panelCaptureSize;
    [SerializeField]
    private int m_thumbnailCaptureSize;
    [SerializeField]
    private Camera m_screenshotCamera;

    [SerializeField]
    private CarImageCameraOverrides m_cameraOverrides;

    private RenderTexture m_panelRenderTexture;
    private RenderTexture m_screenshotRenderTexture;

    /// <summary>
    /// Each pose is recorded once in Awake, before any capture reparents the camera, so every
    /// capture starts from the same default.
    /// </summary>
    private DefaultCameraSettings m_panelCameraDefaultSettings;
    private DefaultCameraSettings m_screenshotCameraDefaultSettings;

    /// <summary>
    /// A non-null camera marks a pending capture; it, the saved car ID and the default settings are
    /// set together in StartCapture and cleared together in DoPostRender.
    /// </summary>
    private Camera m_currentCaptureCamera;
    private DefaultCameraSettings m_currentCaptureDefaultCameraSettings;
    private GUID m_currentCaptureSavedCarID = new GUID(string.Empty);

    private class DefaultCameraSettings
    {
        public DefaultCameraSettings(Camera camera)
        {
            // Parent, local position and local euler angles are kept; scale is not.
            this.Parent = camera.transform.parent;
            this.LocalPosition = camera.transform.localPosition;
            this.LocalEulerAngles = camera.transform.localRotation.eulerAngles;
        }

        public Transform Parent { get; private set; }
        public Vector3 LocalPosition { get; private set; }
        public Vector3 LocalEulerAngles { get; private set; }
    }

    protected override void Awake()
    {
        base.Awake();

        // One handler serves both cameras and is removed in OnDestroy.
        Camera.onPostRender += DoPostRender;

        // Prepare panel capture.
        if (m_panelCamera != null)
        {
            m_panelCameraDefaultSettings = new DefaultCameraSettings(m_panelCamera);
            m_panelRenderTexture = new RenderTexture(m_panelCaptureSize, m_panelCaptureSize, 24);
            if (m_panelRenderTexture != null)
            {
                m_panelRenderTexture.Create();
                m_panelCamera.targetTexture = m_panelRenderTexture;
            }
            else
            {
                Debug.LogError("CarImageCapture:Awake - Unable to create the panel render texture!");
            }

            m_panelCamera.enabled = false;
        }

        // Prepare screenshot capture.
        if (m_screenshotCamera != null)
        {
            m_screenshotCameraDefaultSettings = new DefaultCameraSettings(m_screenshotCamera);
            // Uses the screen size at Awake; later window resizes do not change it.
            m_screenshotRenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
            if (m_screenshotRenderTexture != null)
            {
                m_screenshotRenderTexture.Create();
                m_screenshotCamera.targetTexture = m_screenshotRenderTexture;
            }
            else
            {
                Debug.LogError("CarImageCapture:Awake - Unable to create the screenshot render texture!");
            }

            m_screenshotCamera.enabled = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Camera.onPostRender -= DoPostRender;

        if (m_panelCamera != null)
        {
            m_panelCamera.targetTexture = null;
            Destroy(m_panelRenderTexture);
            m_panelRenderTexture = null;
        }

        if (m_screenshotCamera != null)
        {
            m_screenshotCamera.targetTexture = null;
            Destroy(m_screenshotRenderTexture);
            m_screenshotRenderTexture = null;
        }
    }

    protected override void Subscribe()
    {
        base.Subscribe();

        SubscribeTo(GameEventCode.Save_Reset, OnSaveReset);
        SubscribeTo(GameEventCode.Car_Removed, OnCarRemoved);
        SubscribeTo(GameEventCode.Car_CustomisationAppliedToProfile, OnCarCustomisationAppliedToProfile);
    }

    public void CapturePanel(Save.CarSaveData savedCar, Transform carTransform)
    {
        StartCapture(m_panelCamera, m_panelCameraDefaultSettings, savedCar, carTransform);
    }

    public void CaptureScreenshot(Save.CarSaveData savedCar, Transform carTransform)
    {
        StartCapture(m_screenshotCamera, m_screenshotCameraDefaultSettings, savedCar, carTransform);
    }

    // EVENT HANDLING

    private void OnSaveReset(Enum evt, object parameter)
    {
        DeleteAllCaptures(kPanelDirectory);
        DeleteAllCaptures(kThumbnailDirectory);
        DeleteAllCaptures(kScreenShotDirectory);
    }

    private void OnCarRemoved(Enum evt, object parameter)
    {
        // Anything other than a Save.CarSaveData is logged and deletes nothing.
        Save.CarSaveData savedCar = parameter as Save.CarSaveData;
        if (savedCar != null)
        {
            GUID savedCarID = savedCar.ID;
            DeleteCarCaptures(kPanelDirectory, kPanelFilenameFormat, savedCarID);
            DeleteCarCaptures(kThumbnailDirectory, kThumbnailFilenameFormat, savedCarID);
            DeleteCarCaptures(kScreenShotDirectory, kScreenShotFilenameFormat, savedCarID);
        }
        else
        {
            Debug.LogError("CarImageCapture:OnCarRemoved expected to receive a Save.CarSaveData parameter!");
        }
    }

    private void OnCarCustomisationAppliedToProfile(Enum evt, object parameter)
    {
        if (parameter is CarCustomisation)
        {
            CarCustomisation customisation = parameter as CarCustomisation;
            // If no hero car matches the customisation's saved car ID, nothing is captured.
            HeroCarData heroCarData = Hub.Get.GetHeroCarBySavedCarDataGUID(customisation.SavedCarID());
            if (heroCarData != null)
            {
                CapturePanel(heroCarData.CarSaveData, heroCarData.CarController.transform);
            }
        }
    }

    // SAVE STUFF

    #region Save
    private void StartCapture(Camera captureCamera, DefaultCameraSettings defaultCameraSettings, Save.CarSaveData savedCar, Transform carTransform)
    {
        // A second request while one is pending is dropped with a warning, not queued:
        // CapturePanel then CaptureScreenshot in the same frame saves only the panel.
        if (m_currentCaptureCamera == null)
        {
            if (captureCamera != null)
            {
                m_currentCaptureCamera = captureCamera;
                m_currentCaptureSavedCarID = savedCar.ID;
                m_currentCaptureDefaultCameraSettings = defaultCameraSettings;

                // Parenting to the car makes the default and override poses relative to it
                // wherever it stands.
                captureCamera.transform.parent = carTransform;

                Quaternion localRotation = captureCamera.transform.localRotation;
                // The default pose goes on first; an override for the model found through
                // CarDataGuid then replaces it, and without the overrides asset, a CarData or an
                // entry, the default stays.
                localRotation.eulerAngles = defaultCameraSettings.LocalEulerAngles;
                captureCamera.transform.localPosition = defaultCameraSettings.LocalPosition;
                captureCamera.transform.localRotation = localRotation;

                if (m_cameraOverrides != null)
                {
                    CarData carData = CarDatabase.GetByGuid(savedCar.CarDataGuid);
                    if (carData != null)
                    {
                        CarImageCameraOverride cameraOverride = m_cameraOverrides.GetByModelName(carData.ModelName);
                        if (cameraOverride != null)
                        {
                            localRotation.eulerAngles = cameraOverride.CameraLocalEulerAngles;
                            captureCamera.transform.localPosition = cameraOverride.CameraLocalPosition;
                            captureCamera.transform.localRotation = localRotation;
                        }
                    }
                }

                // The enabled camera renders on a following frame, which triggers DoPostRender.
                captureCamera.enabled = true;
            }
            else 
            {
                Debug.LogWarning("CarImageCapture:StartCapture - No Camera provided for capture!");
            }
        }
        else 
        {
            Debug.LogWarning("CarImageCapture:StartCapture - Capture already in progress!");
        }
    }

    void DoPostRender(Camera camera)
    {
        // Only the pending capture's camera is handled; while idle the field is null, so every
        // camera passes through.
        if ((m_currentCaptureCamera == camera) && (m_currentCaptureCamera.targetTexture != null))
        {
            int width = m_currentCaptureCamera.targetTexture.width;
            int height = m_currentCaptureCamera.targetTexture.height;

            Texture2D captureTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            captureTexture.wrapMode = TextureWrapMode.Clamp;
            captureTexture.name = string.Format("CaptureTexture{0}x{1}", width, height);        
            captureTexture.ReadPixels(new Rect(0.0f, 0.0f, width, height), 0, 0);
            captureTexture.Apply(false);

            // The panel camera also yields a thumbnail downsampled to m_thumbnailCaptureSize
            // square; the screenshot camera saves one file.
            if (m_currentCaptureCamera == m_panelCamera)
            {
                SaveCapture(captureTexture, kPanelDirectory, kPanelFilenameFormat);
                Texture2D thumbnailTexture = ImageUtils.Downsample(captureTexture, m_thumbnailCaptureSize, m_thumbnailCaptureSize);
                if (thumbnailTexture != null)
                {
                    SaveCapture(thumbnailTexture, kThumbnailDirectory, kThumbnailFilenameFormat);
                    Destroy(thumbnailTexture);
                    thumbnailTexture = null;
                }
            }
            else if (m_currentCaptureCamera == m_screenshotCamera)
            {
                SaveCapture(captureTexture, kScreenShotDirectory, kScreenShotFilenameFormat);
            }

            // Cleanup.
            m_currentCaptureCamera.transform.parent = m_currentCaptureDefaultCameraSettings.Parent;
            // The camera returns to its recorded parent, keeping its placed local pose, and all
            // capture state is cleared so StartCapture accepts the next request.
            m_currentCaptureCamera.enabled = false;
            m_currentCaptureCamera = null;
            m_currentCaptureSavedCarID = new GUID(string.Empty);
            m_currentCaptureDefaultCameraSettings = null;
            Destroy(captureTexture);
            captureTexture = null;
        }
    }

    private void SaveCapture(Texture2D captureTexture, string captureDirectory, string captureFilenameFormat)
    {
        byte[] pngBytes = captureTexture.EncodeToPNG();
        if (pngBytes != null)
        {
            try
            {
                // Generate correct path to capture image.
                string capturePathBase = Path.Combine(Application.temporaryCachePath, captureDirectory);
                // The subdirectory is created on first use.
                if (!Directory.Exists(capturePathBase))
                {
                    Directory.CreateDirectory(capturePathBase);
                }

                // The file name is the format filled with the saved car ID; the same name without
                // the extension is the image cache key, dropped so the rewritten file is loaded
                // afresh.
                string captureFilename = string.Format(captureFilenameFormat, m_currentCaptureSavedCarID);
                string capturePath = Path.Combine(capturePathBase, captureFilename + CarImageCapture.kExtension);

                // Invalidate any cached sprites.
                if (HutchSingleton<Game>.Get.CarImageCache.CachedSprites.ContainsKey(captureFilename))
                {
                    HutchSingleton<Game>.Get.CarImageCache.CachedSprites.Remove(captureFilename);
                }

                Debug.Log("Writing car image capture: " + capturePath);
                File.WriteAllBytes(capturePath, pngBytes);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    private void DeleteCarCaptures(string captureDirectory, string captureFilenameFormat, GUID savedCarID)
    {
        try
        {
            string captureDirectoryPath = Path.Combine(Application.temporaryCachePath, captureDirectory);
            string captureFileName = string.Format(captureFilenameFormat, savedCarID);
            
            string capturePath = Path.Combine(captureDirectoryPath, captureFileName + CarImageCapture.kExtension);
            Debug.Log("Removing car image capture: " + capturePath);
            // File.Delete ignores a missing file, but a missing directory throws, which is caught
            // and logged.
            File.Delete(capturePath);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void DeleteAllCaptures(string captureDirectory)
    {
        try
        {
            string captureDirectoryPath = Path.Combine(Application.temporaryCachePath, captureDirectory);
            if (Directory.Exists(captureDirectoryPath))
            {
                // Only .png files directly in the directory are deleted; the first failure ends
                // the loop and is logged.
                string[] fileNames = Directory.GetFiles(captureDirectoryPath, kExtensionSearchPattern);
                int fileCount = fileNames.Length;
                for (int i = 0; i < fileCount; i++)
                {
                    Debug.Log("Removing car image capture: " + fileNames[i]);
                    File.Delete(fileNames[i]);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void RenderDebugPanel()
    {
        // GUILayout.Button returns true only on the frame the button is clicked.
        if (GUILayout.Button("Delete All"))
        {
            DeleteAllCaptures(kPanelDirectory);
            DeleteAllCaptures(kThumbnailDirectory);
            DeleteAllCaptures(kScreenShotDirectory);
        }
    }
    #endregion
}
