using UnityEngine;

/// <summary>
/// Handles screen cameras.
/// </summary>
public class ScreenCameras : EventSubscriber
{
    //------------------------------------------------------------------------
    public enum TrackingMode
    {
        /// <summary>
        /// LateUpdate's switch has no case for None, so the screen camera stays wherever it was
        /// last placed.
        /// </summary>
        None = -1,
        MainCamera = 0,
        FixedPosition,
    };

    #region Exposed Members

    [SerializeField] private Camera m_camera;
    [SerializeField] private UIScreenShotBlur m_screenShotBlur;

    #endregion

    #region Members

    /// <remarks>
    ///  Instance of this class.
    /// </remarks>
    private static ScreenCameras m_instance;

    private Camera m_mainCamera;

    /// <summary>
    /// Not set on creation, so it starts as MainCamera (0) and tracking is on from the first frame.
    /// </summary>
    private TrackingMode m_trackingMode;
    private readonly Vector3 kFixedPosition = new Vector3(0, 10000, 0);
    /// <summary>
    /// Stored only; exposed through CameraPlaneDistance and not read anywhere in this class.
    /// </summary>
    [SerializeField] private float m_cameraPlaneDistance = 100f;

    #endregion

    #region Properties

    /// <remarks>
    ///  This returns an instance of this class.
    /// </remarks>
    public static ScreenCameras Get
    {
        get
        {
            if (m_instance == null)
            {
                Debug.LogError("ScreenCameras:Awake has not been called!");
            }

            return m_instance;
        }
    }

    /// <remarks>
    ///  This indicates if the instance exists.
    /// </remarks>
    public static bool Exists
    {
        get { return m_instance != null; }
    }

    /// <value>
    ///  This returns the screen camera.
    /// </value>
    public Camera Camera
    {
        get { return m_camera; }
    }
    
    /// <value>
    ///  Stored distance for camera creation.
    /// </value>
    public float CameraPlaneDistance
    {
        get { return m_cameraPlaneDistance; }
    }

    public UIScreenShotBlur ScreenShotBlur
    {
        get { return m_screenShotBlur; }
    }
    
    public TrackingMode CurrentTrackingMode
    {
        get { return m_trackingMode; }
        set { m_trackingMode = value; }
    }

    #endregion

    #region Functions

    //------------------------------------------------------------------------
    /// <summary>
    /// Handles pre-initialisation.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Get logs an error and returns null before this runs and after OnDestroy clears it.
        m_instance = this;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Subscribes to events.
    /// </summary>
    protected override void Subscribe()
    {
        base.Subscribe();
        
        SubscribeTo( WelnoDexEventCode.ScreenCreated, OnScreenCreated );
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Handles object destruction.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_instance = null;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Handles per-frame updates.
    /// </summary>
    private void Update()
    {
        // Just do this so that it isn't calculating it every frame while another camera is active
        if (m_mainCamera == null && m_trackingMode == TrackingMode.MainCamera)
        {
            // Cached once found and only looked up again while the cache is null, which includes
            // the cached camera having been destroyed. No lookup happens in other modes.
            m_mainCamera = Camera.main;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// LateUpdate is called every frame, if the Component is enabled.
    /// LateUpdate is generally used when a GameObject requires special handling based on other GameObject's states that don't change predictably. 
    /// A good example is a follow-camera; by updating the GameObject in this function, the object to be followed will be guaranteed to have already 
    ///   moved inside Update, and the camera will be able to track it correctly.
    /// </summary>
    private void LateUpdate()
    {
        // Copy main camera details
        if (m_camera != null)
        {
            // Runs in LateUpdate so the copied pose is the one the main camera ended this frame's
            // Update with.
            switch (m_trackingMode)
            {
                case TrackingMode.MainCamera:
                    if (m_mainCamera != null)
                    {
                        m_camera.transform.position = m_mainCamera.transform.position;
                        m_camera.transform.rotation = m_mainCamera.transform.rotation;
                    }
                    else
                    {
                        // Logs every frame for as long as MainCamera mode has no camera.
                        Debug.LogWarning("No main camera set for TrackingMode.MainCamera!");
                    }
                    break;

                case TrackingMode.FixedPosition:
                    m_camera.transform.position = kFixedPosition;
                    m_camera.transform.rotation = Quaternion.identity;
                    break;
            }
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    ///  Handles a screen being created.
    /// </summary>
    /// <param name="enumType">Enumeration of the event.</param>
    /// <param name="parameter">Extra parameters to the receiver.</param>
    private void OnScreenCreated( System.Enum enumType, object parameter )
    {
    }

    #endregion
}
