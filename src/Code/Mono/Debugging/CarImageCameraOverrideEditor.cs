/*
 * A scene tool that spawns each car from CarDatabase in turn under m_carNode, places the main
 * camera on it and writes PNG panel and thumbnail images into the project's sprite folders.
 * Initialise sets up shared systems and selects car 0; the canvas events act only after that.
 * CaptureThumbnail enables the capture camera, and the global post-render hook then reads its
 * texture, saves both images and disables it again. SaveCameraSettings stores the main camera's
 * current local pose as the override for the shown model and writes all overrides to a JSON file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class CarImageCameraOverrideEditor : MonoBehaviour
{
    private const string kCarPanelPath = "Assets/UI/Sprites/Cars/Panels/Resources/";
    private const string kCarThumbnailPath = "Assets/UI/Sprites/Cars/Thumbnails/Resources/";
    private const string kCarPanelFilenameFormat = "{0}_Panel.png";
    private const string kCarThumbnailFilenameFormat = "{0}_Thumb.png";

    private const string kCarImageCameraOverridesAssetPath = "Assets/Cars/Resources/CarImageCameraOverrides.asset";
    private const string kCarImageCameraOverridesJsonPath = "Assets/Cars/Resources/CarImageCameraOverrides.json";

    [SerializeField]
    private int m_carPanelSize = 1024;
    [SerializeField]
    private int m_carThumbnailSize = 128;

    [SerializeField]
    private Transform m_carNode;
    [SerializeField]
    private Camera m_mainCamera;
    [SerializeField]
    private Camera m_captureCamera;
    [SerializeField]
    private HutchButton m_prevCarButton;
    [SerializeField]
    private HutchButton m_nextCarButton;
    [SerializeField]
    private HutchText m_screenSizeError;

    [SerializeField]
    private CarImageCameraOverrides m_cameraOverrides;

    private bool            m_initialised;
    private int             m_carIndex;
    private CarController   m_car;
    private RenderTexture   m_captureRenderTexture;

    private Vector3 m_defaultCameraLocalPosition;
    private Vector3 m_defaultCameraLocalEulerAngles;

    private void Awake()
    {
        // One static hook sees every camera's render; DoPostRender filters for the capture camera,
        // and OnDestroy unsubscribes so the static event no longer references this object.
        Camera.onPostRender += DoPostRender;

        if (m_mainCamera != null)
        {
            // Recorded before any car is selected, and used for models without an override.
            m_defaultCameraLocalPosition = m_mainCamera.transform.localPosition;
            m_defaultCameraLocalEulerAngles = m_mainCamera.transform.localRotation.eulerAngles;
        }

        if (m_captureCamera != null)
        {
            // Square render texture the size of a panel with a 24-bit depth buffer; the camera
            // starts disabled so it renders only after CaptureThumbnail.
            m_captureRenderTexture = new RenderTexture(m_carPanelSize, m_carPanelSize, 24);
            if (m_captureRenderTexture != null)
            {
                m_captureRenderTexture.Create();
                m_captureCamera.targetTexture = m_captureRenderTexture;
            }
            else
            {
                Debug.LogError("CarImageCameraOverrideEditor:Awake - Unable to create the capture render texture!");
            }

            m_captureCamera.enabled = false;
        }

        StartCoroutine(Initialise());
    }

    private void Update()
    {
        // Ensure that the window is the correct size for capturing.
        if (m_screenSizeError != null)
        {
            m_screenSizeError.text = string.Format("Please change the game window size to {0}x{1}. Thanks!", m_carPanelSize, m_carPanelSize);
            // Shown whenever the game window is not exactly m_carPanelSize square, e.g. 1024x1024
            // with the default.
            m_screenSizeError.enabled = (Screen.width != m_carPanelSize) || (Screen.height != m_carPanelSize);
        }
    }

    void OnDestroy()
    {
        Camera.onPostRender -= DoPostRender;

        if (m_captureCamera != null)
        {
            m_captureCamera.targetTexture = null;
            Destroy(m_captureRenderTexture);
            m_captureRenderTexture = null;
        }
    }

    private IEnumerator<YieldInstruction> Initialise()
    {
        // Stays false until the first car exists, so Reset, NextCar, PrevCar and
        // SaveCameraSettings do nothing before then.
        m_initialised = false;

        Time.maximumDeltaTime = 0.0667f;

        ShaderLods.Create();
        HutchLogCapture.Start();
        HutchSingleton<HutchCore>.Create();
        ReflectionCubemaps.Load();

        SelectCar(0);

        m_initialised = true;

        yield return null;
    }

    private void SelectCar(int carIndex)
    {
        m_carIndex = carIndex;

        // The old car is destroyed only after the camera is reparented to the new one; destroying
        // it first would also destroy the main camera, which is its child from the previous
        // selection.
        CarController previousCar = m_car;

        CarData     carData     = CarDatabase.Get(carIndex);
        // Only the first variant of each car is shown.
        CarVariant  carVariant  = carData.Variants[0];

        m_car = CarController.Create(CarController.ePlayerType.Frontend, carVariant, ShaderLods.Lod, 0f, 0f, null, null, null, 0f, 0f, new CarData.CarStartData(), new CarController.CarTransformSettings(m_carNode, Vector3.zero, Quaternion.identity), null);
        if ((m_car != null) && (m_car.Visuals != null))
        {
            m_car.Visuals.SetLayer(LayerMask.NameToLayer("FrontendCar"));
        }

        if ( m_mainCamera != null )
        {
            // As a child of the car, the camera's local position and angles are relative to the
            // car, which is how overrides are stored.
            m_mainCamera.transform.parent = m_car.transform;

            CarImageCameraOverride cameraOverride = m_cameraOverrides.GetByModelName(carData.ModelName);
            // The Quaternion is copied, its euler angles set, and assigned back, since it is a
            // value type.
            Quaternion localRotation = m_mainCamera.transform.localRotation;
            if (cameraOverride != null )
            {
                m_mainCamera.transform.localPosition = cameraOverride.CameraLocalPosition;
                localRotation.eulerAngles = cameraOverride.CameraLocalEulerAngles;
                m_mainCamera.transform.localRotation = localRotation;
                m_mainCamera.transform.localScale = Vector3.one;
            }
            else 
            {
                m_mainCamera.transform.localPosition = m_defaultCameraLocalPosition;
                localRotation.eulerAngles = m_defaultCameraLocalEulerAngles;
                m_mainCamera.transform.localRotation = localRotation;
                m_mainCamera.transform.localScale = Vector3.one;
            }
        }

        if (previousCar != null)
        {
            Destroy(previousCar.gameObject);
            previousCar = null;
        }

        UpdateUI();
    }

    private void UpdateUI()
    {
        if (m_prevCarButton != null)
        {
            // Buttons hide at the ends rather than wrapping: with 5 cars, index 0 hides Prev and
            // index 4 hides Next.
            m_prevCarButton.gameObject.SetActive(m_carIndex > 0);
        }

        if (m_nextCarButton != null)
        {
            m_nextCarButton.gameObject.SetActive(m_carIndex < (CarDatabase.Count - 1));
        }
    }

    void DoPostRender(Camera camera)
    {
        // Only the capture camera with a target texture proceeds; ReadPixels below copies the
        // currently active render target into a new texture.
        if ((m_captureCamera == camera) && (m_captureCamera.targetTexture != null))
        {
            // The car selected at capture time names the files.
            CarData carData = CarDatabase.Get(m_carIndex);

            int width = m_captureCamera.targetTexture.width;
            int height = m_captureCamera.targetTexture.height;

            Texture2D captureTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            captureTexture.wrapMode = TextureWrapMode.Clamp;
            captureTexture.name = string.Format("CaptureTexture{0}x{1}", width, height);
            captureTexture.ReadPixels(new Rect(0.0f, 0.0f, width, height), 0, 0);
            // Uploads the read pixels without generating mipmaps.
            captureTexture.Apply(false);

            // Save panel.
            SaveCapture(carData.ModelName, captureTexture, kCarPanelPath, kCarPanelFilenameFormat);

            // save thumbnail.
            Texture2D thumbnailTexture = ImageUtils.Downsample(captureTexture, m_carThumbnailSize, m_carThumbnailSize);
            // Downsample may return null, in which case only the panel is saved.
            if (thumbnailTexture != null)
            {
                SaveCapture(carData.ModelName, thumbnailTexture, kCarThumbnailPath, kCarThumbnailFilenameFormat);
                Destroy(thumbnailTexture);
                thumbnailTexture = null;
            }

            // Cleanup.
            m_captureCamera.enabled = false;
            // Unity textures are destroyed explicitly; the capture camera was disabled just above
            // so the next frame does not capture again.
            Destroy(captureTexture);
            captureTexture = null;
        }
    }

    private void SaveCapture(string carModelName, Texture2D captureTexture, string captureDirectory, string captureFilenameFormat )
    {
        // A null encoding writes nothing; write failures are logged instead of thrown out of the
        // post-render callback.
        byte[] pngBytes = captureTexture.EncodeToPNG();
        if (pngBytes != null)
        {
            try
            {
                // The name is the model name in the given format, e.g. Hatch becomes
                // Hatch_Panel.png; the directory is relative, so it resolves against the process's
                // current directory.
                string captureFilename = string.Format(captureFilenameFormat, carModelName);
                string capturePath = Path.Combine(captureDirectory, captureFilename);
                Debug.Log("Writing default car image capture: " + capturePath);
                File.WriteAllBytes(capturePath, pngBytes);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    // CANVAS EVENTS

    public void Reset()
    {
        // Reset, NextCar and PrevCar wait for Initialise; Next and Prev stop at the ends of
        // CarDatabase.
        if (m_initialised)
        {
            SelectCar(0);
        }
    }

    public void NextCar()
    {
        if (m_initialised && (m_carIndex < (CarDatabase.Count - 1)))
        {
            SelectCar(m_carIndex + 1);
        }
    }

    public void PrevCar()
    {
        if (m_initialised && (m_carIndex > 0))
        {
            SelectCar(m_carIndex - 1);
        }
    }
    
    public void CaptureThumbnail()
    {
        if (m_captureCamera != null)
        {
            // The capture itself happens in DoPostRender when this camera next renders.
            m_captureCamera.enabled = true;
        }
    }

    public void SaveCameraSettings()
    {
        if (m_initialised && (m_mainCamera != null))
        {
            if (m_cameraOverrides != null)
            {
                CarData carData = CarDatabase.Get(m_carIndex);

                CarImageCameraOverride cameraOverride = m_cameraOverrides.GetByModelName(carData.ModelName);
                if ( cameraOverride == null )
                {
                    // A model without an entry gets a new one appended to the overrides object.
                    cameraOverride = m_cameraOverrides.Grow();
                    cameraOverride.CarModelName = carData.ModelName;
                }

                cameraOverride.CameraLocalPosition = m_mainCamera.transform.localPosition;
                cameraOverride.CameraLocalEulerAngles = m_mainCamera.transform.localRotation.eulerAngles;

                // The whole overrides object, every model's entry, is serialised; an empty result
                // is logged and no file is written.
                string json = JsonUtility.ToJson(m_cameraOverrides);
                if (!string.IsNullOrEmpty(json))
                {
                    File.WriteAllText(kCarImageCameraOverridesJsonPath, json);
                }
                else 
                {
                    Debug.LogError("SaveCameraSettings - Unable to generate CarImageCameraOverrides JSON string!");
                }
            }
            else 
            {
                Debug.LogError("SaveCameraSettings - CarImageCameraOverrides serialized field is not set!");
            }
        }
    }
}
