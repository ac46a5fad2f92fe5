/*
 * Drives one race car through its life: it creates the car from a prefab, sets it up, then runs
 * its motion, visuals and race state. The Create overloads instantiate the prefab, and Awake runs
 * during that call. Init then sets torque, boost, the start pose and visuals, and ends with Reset,
 * which FixedUpdate and Update depend on for GlobalParams and CarStartData. A caller feeds
 * steering and throttle to UpdateWheelForces, which applies torque by RaceState and tracks the
 * nearest spline segment. FixedUpdate handles slip, drift torque, air stabilising, boost,
 * auto-brake and floor materials, while Update handles wheels, lighting, resets, blinking and the
 * intro rev counter. Static Instances and FinishedCount are shared across cars.
 */
using System.Collections.Generic;
using UnityEngine;

[DebuggableClass( DebugPanelFlags.StaticOnly )]
public class CarController : MonoBehaviour
{
	#region Defs

	/// <summary>
	/// States of the auto-brake cycle in GetAutoBrakeVelocityScale: OnStraight moves to Braking
	/// when curvature ahead rises past a threshold, Braking moves to WaitingForStraight once the
	/// braking line is passed, and WaitingForStraight returns to OnStraight when curvature falls
	/// low enough.
	/// </summary>
	private enum eBrakingState
	{
		OnStraight,
		Braking,
		WaitingForStraight
	}

	/// <summary>
	/// Frontend cars skip FixedUpdate entirely and keep a fixed visual steer; Local cars take
	/// torque from this component's own fields and get the rev counter, the R reset key and skill
	/// tracking; AI cars take torque from tier or event data and get smaller wheel colliders.
	/// </summary>
	public enum ePlayerType
	{
		Frontend,
		Local,
		AI
	}
	/// <summary>
	/// Reset sets Intro, RaceStarted sets Racing, a Finish trigger sets Finishing, and covering
	/// FinishingDist sets Finished; RestartingPosition lasts while ResetCarPosition waits for a
	/// clear spot and then ends in Racing.
	/// </summary>
	public enum eRaceState
	{
		Intro,
		Racing,
		RestartingPosition,
		Finishing,
		Finished
	}
	/// <summary>
	/// Set by RaceStarted for the local car from where CurrentRevs sits at the start; None when the
	/// start mechanic is off, and Reset puts it back to None.
	/// </summary>
	public enum RevCounterResultType
	{
		None,
		Bad,
		Good,
		Perfect
	}

    /// <summary>
    /// Degrees; the starting value of VisualSteerAngle, and Init sets it again for Frontend cars.
    /// </summary>
    public const float FrontEndSteerAngle = -30f;

    [System.Serializable]
	public class FloorMaterialOverride
	{
		public eFloorMaterial Type;
		public float SidewaysFriction = 1f;
	}
    
    /// <summary>
    /// When passed to Create, the new car is parented and placed in local space before Init, so
    /// Init reads this pose as StartPos unless a spline replaces it.
    /// </summary>
    public class CarTransformSettings
    {
        public Transform ParentTransform;
        public Vector3 Position;
        public Quaternion Orientation;

        public CarTransformSettings( Transform parent, Vector3 position, Quaternion orientation )
        {
            ParentTransform = parent;
            Position        = position;
            Orientation     = orientation;
        }
    }

    [System.Serializable]
    public class BoostSettings
    {
        public float    BoostForcePercentMin;
        public float    BoostForcePercentUpgraded;
        public float    BoostDrainDurationMin;
        public float    BoostDrainDurationUpgraded;

        public BoostSettings( float boost_force_percent_min, float boost_force_percent_max, float boost_drain_duration_min, float boost_drain_duration_upgraded )
        {
            BoostForcePercentMin        = boost_force_percent_min;
            BoostForcePercentUpgraded   = boost_force_percent_max;
            BoostDrainDurationMin       = boost_drain_duration_min;
            BoostDrainDurationUpgraded  = boost_drain_duration_upgraded;
        }
    }

    #endregion Defs

    #region Members

	/// <summary>
	/// Steering input is multiplied by this to get the target wheel angle in degrees.
	/// </summary>
	public float		MaxSteerAngle = 30;
	[SerializeField]
	private float		SteerAngleRateChange	 	   =  1000;
	[SerializeField]
	private float		VisualSteerAngleRateChange     =  200;

	[SerializeField]
	private float		ForwardTorqueFrontBase		   =  500;
	[SerializeField]
	private float		ForwardTorqueRearBase		   =  500;
	[SerializeField]
	private float		ForwardTorqueFrontUpgraded	   =  650;
	[SerializeField]
	private float		ForwardTorqueRearUpgraded	   =  650;

	[SerializeField]
	private float		BrakeTorque				  	   =  20000;

    [SerializeField]
    private float       DownForce                      =  10;

    /// <summary>
    /// Forward push per unit of absolute rear side slip, so drifting keeps speed: slip 0.2 gives
    /// 1200 with the default.
    /// </summary>
    public float        DriftSpeedAssistScale          = 6000;

	/// <summary>
	/// Counter-steering adds assist torque shaped as a sine over this slip window; it is zero at
	/// both ends and peaks at the midpoint, 0.225 with the defaults.
	/// </summary>
	public float		DriftAssistSideSlipStart	   =   0.1f;
	public float		DriftAssistSideSlipEnd		   =   0.35f;
	public float		DriftAssistScale			   = 4500;
	/// <summary>
	/// Past this slip, a correcting torque grows linearly with slip times DriftCounterScale.
	/// </summary>
	public float		DriftCounterSideSlipStart	   =   0.1f;
	public float		DriftCounterScale			   = 3000;
    /// <summary>
    /// Fraction of the correcting torque kept while the player counter-steers; FixedUpdate lerps it
    /// by TorqueUpgradePercent, not by the boost upgrade.
    /// </summary>
    public float        DriftCounterAlwaysActivePercentBase;
    public float        DriftCounterAlwaysActivePercentUpgraded;

    /// <summary>
    /// Cap on yaw rate; Unity angular velocity is in radians per second.
    /// </summary>
    public float        AngVelMax                      =   1.5f;

    /// <summary>
    /// Rear slip above this fills the boost, and IsDrifting uses the same threshold.
    /// </summary>
    public float        BoostFillSideSlipStart         =   0.2f;

    /// <summary>
    /// SkidmarkPressure starts rising at the Start value and is divided by the Full value.
    /// </summary>
    public float        SkidmarkSideSlipStart          =   0.15f;
    public float        SkidmarkSideSlipFull           =   0.3f;

    /// <summary>
    /// Seconds of drifting needed to fill the boost from 0 to 1, lerped toward the upgraded value
    /// by BoostUpgradePercent.
    /// </summary>
    public float        BoostFillDuration              =   5f;
    public float        BoostFillDurationUpgraded      =   3f;

    /// <summary>
    /// Idle band as a percent either side of m_min_revs: 10 percent of a 1000 minimum gives 900 to
    /// 1100.
    /// </summary>
    public float        RevIdleZoneRangePercent        =  10f;
    /// <summary>
    /// While idling, the rev direction holds for a random time between min and max seconds, and
    /// changes are scaled by the damping.
    /// </summary>
    public float        RevIdleZoneWanderTimeMax       =   0.5f;
    public float        RevIdleZoneWanderTimeMin       =   0.2f;
    public float        RevIdleZoneWanderDamping       =   0.4f;
    
    /// <summary>
    /// Seconds for which a held accelerator is ignored after revs reach m_max_revs, which lets revs
    /// fall back off the redline.
    /// </summary>
    public float        RevRedlineZoneAcceleratorIgnoredTime = 0.05f;

    public bool         AutoSteer;

    [DebugEdit( null )]
    public static bool  UseBoostFillMechanic            = true;

    /// <summary>
    /// Reused each step to hold the previous, current and next segments for the nearest-point
    /// search, so no array is allocated per frame.
    /// </summary>
    private CurvySplineSegment[]    SplineSegmentBuffer = new CurvySplineSegment[ 3 ];

    /// <summary>
    /// Every car adds itself in Awake and removes itself in OnDestroy; only the debug panels read
    /// it.
    /// </summary>
    private static List< CarController > Instances      = new List< CarController >();

    public List< FloorMaterialOverride >    FloorMaterialOverrides;
	public CarSkillActionTracking           SkillActionTracking;

	/// <summary>
	/// Shared by all cars to hand out finish order; only the local car's RaceStarted puts it back
	/// to zero.
	/// </summary>
	private	static	int					FinishedCount = 0;
	/// <summary>
	/// Also read by FixedUpdate, where its sign against the slip tells counter-steer from steering
	/// into the drift.
	/// </summary>
	private			float				TargetSteerAngle;
	private			float				SteerAngle = 0.0f;
	private			float				VisualSteerAngle = FrontEndSteerAngle;
	
	private			Vector3				StartPos;
	private			Quaternion			StartRot;

	/// <summary>
	/// Size of CarHitColliders; OverlapBoxNonAlloc reports at most this many overlaps.
	/// </summary>
	private const	int					MaxNumCarHitColliders = 16;
	
	/// <summary>
	/// Holds a bit mask, not a layer index, as OverlapBoxNonAlloc expects.
	/// </summary>
	private			int					CarBodyLayerId;

	private			eBrakingState		BrakingState;
	/// <summary>
	/// Curvature seen on the last unbraked step, so Braking starts only when curvature first rises
	/// past the threshold.
	/// </summary>
	private			float				LastAutoBrakeCurvature      = 0.0f;
	private			float				BrakingLineSplineDist       = 0.0f;
	private			float 				BrakingLineTargetSpeedMPH   = 0.0f;

    /// <summary>
    /// Interpolation factors for the base-to-upgraded lerps; values outside 0 to 1 extrapolate
    /// because the lerps are unclamped.
    /// </summary>
    private         float               TorqueUpgradePercent;
    private         float               BoostUpgradePercent;
    /// <summary>
    /// Full-throttle torque for each front or rear wheel; boost and start-boost torques are
    /// computed as percents of these.
    /// </summary>
    private         float               FrontMotorTourque           = 0.0f;
	private         float               RearMotorTourque            = 0.0f;
	
	private			Vector3				CarRestartPos;
	private			Quaternion			CarRestartRot;
	
	private			SplineLightingNode	LightingNode;

	/// <summary>
	/// Built during one FixedUpdate from the grounded wheels' floor materials and multiplied into
	/// velocity on the next FixedUpdate, before it is rebuilt.
	/// </summary>
	private			float				FloorMaterialVelocityScale	=  1.0f;
	/// <summary>
	/// Counts wheels touching a Reset floor; when it equals CarWheel.Count, Update starts
	/// ResetCarPosition, and the stuck timer forces the same value.
	/// </summary>
	private			int					FloorMaterialResetCount		=  0;
	/// <summary>
	/// Seconds of body blinking left after a position reset.
	/// </summary>
	private			float				FlashTimer					= 0.0f;

	/// <summary>
	/// Finish order; its parity picks the spin direction in the Finished state.
	/// </summary>
	private			int					FinishedPos					=  0;
	/// <summary>
	/// Metres the car still coasts under power after crossing the finish before it becomes
	/// Finished.
	/// </summary>
	private			float				FinishingDist				=  0.0f;
	private			float				FinishedTime				=  0.0f;

	private			float				TimeInAir					= 0.0f;

	private			Collider[]			CarHitColliders    = new Collider[ MaxNumCarHitColliders ];

	private			float				CarStuckTimer				= 0.0f;
	private			float				CarWorldAngle				= 0.0f;

	/// <summary>
	/// Extra torque added in Racing from RaceStarted until the time runs out in Update.
	/// </summary>
	private			float				RaceStartTorqueBoostFront	= 0.0f;
	private			float				RaceStartTorqueBoostRear	= 0.0f;
	private			float				RaceStartTorqueBoostTime	= 0.0f;
	
	/// <summary>
	/// Rev band and wander state for the intro rev counter; Reset sets the band from m_min_revs.
	/// </summary>
	private			float				RevIdleZoneStart                   = 0.0f;
    private         float               RevIdleZoneEnd                     = 0.0f;
	private			float				RevIdleZoneWanderActiveTime        = 0.0f;
	private         bool				RevIdleZoneAccelerating            = false;

	/// <summary>
	/// Countdown for the redline accelerator-ignore window.
	/// </summary>
	private         float				RevRedlineZoneAcceleratorIgnoredActiveTime = 0.0f;

    /// <summary>
    /// Added to motor torque while Boosting; Init sets them from BoostSettings.
    /// </summary>
    private			float				BoostTorqueFront			= 0.0f;
	private			float				BoostTorqueRear				= 0.0f;

    /// <summary>
    /// Drain durations lerped by BoostUpgradePercent each step while boosting.
    /// </summary>
    private         float               BoostDrainDuration               = 0.0f;
    private         float               BoostDrainDurationUpgraded       = 0.0f;

    #endregion Members

    #region Properties

    public CarVisuals       Visuals                 { get; private set; }
	public CarPhysics       Physics                 { get; private set; }
    public ePlayerType      PlayerType              { get; private set; }
    public eRaceState       RaceState               { get; private set; }
	
	public CurvySpline      Spline                  { get; private set; }
	public float            StartSplineDist         { get; private set; }
	public float            CurrentSplineDist       { get; private set; }
	public CurvySplineSegment   StartSplineSegment  { get; private set; }
	public CurvySplineSegment CurrentSplineSegment  { get; private set; }
	public Vector3              CurrentSplineTangent{ get; private set; }
	public float                CurrentSplineAngle  { get; private set; }

	public Rigidbody        Rigidbody               { get; private set; }

	public float            SpeedMS                 { get; private set; }
	public float            SpeedMPH           		{ get; private set; }
	public float            DriftAngle         		{ get; private set; }
	public float            DriftAngleAbs      		{ get; private set; }
	public float            SideSlip           		{ get; private set; }
	public float            SideSlipAbs        		{ get; private set; }

	public GlobalCarParams  GlobalParams   		    { get; private set; }
	public RaceEvent        Event                   { get; private set; }
	
	public TierData			TierData				{ get; private set; }

	public  float           Boost                   { get; private set; }
	public  bool            Boosting                { get; private set; }
    public  bool            HasBoosted              { get; private set; }
    /// <summary>
    /// Counts all four wheels with a ground hit, rebuilt each FixedUpdate; zero means airborne.
    /// </summary>
    public int              NumWheelsOnGround       { get; private set; }
    public float            SkidmarkPressure        { get; private set; }
	
	public RevCounterResultType	RevCounterResult	{ get; private set; }
    public UnityEngine.GameObject SkidmarkRendererPrefab    { get; private set; }
    public CarData.CarStartData CarStartData         		{ get; private set; }

	public float            CurrentRevs				{ get; private set; }
	/// <summary>
	/// Set by input handling elsewhere; read only by the intro rev counter.
	/// </summary>
	public bool             AcceleratorPressed		{ get; set; }

	public bool				IsDrifting
	{
		get { return this.SideSlipAbs > this.BoostFillSideSlipStart; }
	}

    /// <summary>
    /// False whenever no RaceController exists.
    /// </summary>
    private bool PlayerSuperBoostModeActive
    {
        get { return RaceController.Get != null && RaceController.Get.PlayerSuperBoostModeActive; }
    }

    #endregion Properties

    #region Create

    /// <summary>
    /// Loads the car's resources from the variant's model name, decal and player type, then builds
    /// the car with the overload that takes resources.
    /// </summary>
    public static CarController Create( CarController.ePlayerType playerType, CarVariant variant, int lod, float torqueUpgradePercent, float boostUpgradePercent, TierData tierData, RaceEvent raceEvent,
                                        CurvySpline spline, float startDist, float startOffset, CarData.CarStartData car_start_data, CarController.CarTransformSettings transform_settings,
                                        CarController.BoostSettings boost_settings )
    {
        CarResources    car_resources   = CarResources.Load( variant.ModelName, variant.DecalAlbedo, playerType );
		return Create( playerType, variant, lod, torqueUpgradePercent, boostUpgradePercent, tierData, raceEvent, spline, startDist, startOffset, car_start_data, car_resources, transform_settings, boost_settings );
    }

    /// <summary>
    /// Returns null if the prefab fails to instantiate or has no CarController; Awake has already
    /// run inside Instantiate, so Init can use the cached components.
    /// </summary>
    private static CarController Create( CarController.ePlayerType playerType, CarVariant variant, int lod, float torqueUpgradePercent, float boostUpgradePercent, TierData tierData, RaceEvent raceEvent,
                                         CurvySpline spline, float startDist, float startOffset, CarData.CarStartData car_start_data, CarResources car_resources, CarController.CarTransformSettings transform_settings,
                                         CarController.BoostSettings boost_settings )
    {
        UnityEngine.GameObject  go_instance = ( GameObject )GameObject.Instantiate( car_resources.CarPrefab );
        if ( go_instance == null )
        {
            Debug.LogError( Topic.Cars, car_resources.CarPrefab, "Failed to instantiate prefab {0}", car_resources.CarPrefab.name.Quote() );
            return null;
        }

        go_instance.name        = "{0} [{1}]".Args( car_resources.CarPrefab.name, playerType );
        CarController   car     = go_instance.GetComponent< CarController >();
        if ( car == null )
        {
            Debug.LogError( Topic.Cars, go_instance, "Failed to get CarController on {0}", go_instance.name.Quote() );
            return null;
        }

        // This must come before Init, because Init takes StartPos and StartRot from the transform.
        if ( transform_settings != null )
        {
            car.transform.parent        = transform_settings.ParentTransform;
            car.transform.localPosition = transform_settings.Position;
            car.transform.localRotation = transform_settings.Orientation;
        }

        car.Init( playerType, variant, lod, torqueUpgradePercent, boostUpgradePercent, tierData, raceEvent, spline, startDist, startOffset, car_start_data, 
                    car_resources, boost_settings );
        return car;
    }

    /// <summary>
    /// Takes resources that are already loaded; the coroutine yields the created car, or null, as
    /// its single value.
    /// </summary>
    public static AsyncLoader< CarController > CreateAsync( MonoBehaviour owner, CarController.ePlayerType playerType, CarVariant variant, int lod, float torqueUpgradePercent,
                                                            float boostUpgradePercent, TierData tierData, RaceEvent raceEvent, CurvySpline spline, float startDist, float startOffset,
                                                            CarData.CarStartData car_start_data, CarResources car_resources, CarController.CarTransformSettings transform_settings,
                                                            CarController.BoostSettings boost_settings )
    {
        return new AsyncLoader< CarController >( owner, CreateAsyncInternal( owner, playerType, variant, lod, torqueUpgradePercent, boostUpgradePercent, tierData, raceEvent, spline, startDist,
                                                                             startOffset, car_start_data, car_resources, transform_settings, boost_settings ) );
    }

    private static System.Collections.IEnumerator CreateAsyncInternal( MonoBehaviour owner, CarController.ePlayerType playerType, CarVariant variant, int lod, float torqueUpgradePercent,
                                                                        float boostUpgradePercent, TierData tierData, RaceEvent raceEvent, CurvySpline spline, float startDist,
                                                                        float startOffset, CarData.CarStartData car_start_data, CarResources car_resources, CarController.CarTransformSettings transform_settings,
                                                                        CarController.BoostSettings boost_settings )
    {
        yield return Create( playerType, variant, lod, torqueUpgradePercent, boostUpgradePercent, tierData, raceEvent, spline, startDist, startOffset, car_start_data, car_resources,
                            transform_settings, boost_settings );
    }

    #endregion Create

    #region Init

    private void Awake()
    {
        // Components cached here are used by Init and every update, so the prefab must carry a
        // Rigidbody in its children plus CarVisuals and CarPhysics on the root.
        this.Rigidbody      = GetComponentInChildren< Rigidbody >();
		this.Visuals        = GetComponent< CarVisuals >();
		this.Physics        = GetComponent< CarPhysics >();

		this.LightingNode   = FindObjectOfType< SplineLightingNode >();
		
        Instances.Add( this );
		
		// Puts the centre of mass at the rigidbody's own origin instead of the point Unity
		// computes from the colliders.
		this.Rigidbody.centerOfMass     = Vector3.zero;
		this.CarBodyLayerId             = 1 << LayerMask.NameToLayer( "CarBody" );
	}

	private void OnDestroy()
	{
		Instances.Remove( this );
	}

	/// <summary>
	/// Order matters: motor torque is set before boost torque, which is a percent of it, and
	/// CarStartData is set before Reset, which reads m_min_revs.
	/// </summary>
	public void Init( ePlayerType playerType, CarVariant variant, int lod, float torqueUpgradePercent, float boostUpgradePercent, TierData tierData, RaceEvent raceEvent,
                      CurvySpline spline, float startDist, float startOffset, CarData.CarStartData car_start_data, CarResources car_resources, CarController.BoostSettings boost_settings )
    {
        this.PlayerType             = playerType;
		this.Spline                 = spline;
		this.Event                  = raceEvent;
		this.TierData				= tierData;
		
		this.GlobalParams           = car_resources.GlobalParams;
		this.SkidmarkRendererPrefab = car_resources.SkidmarkRendererPrefab;
		
        this.StartPos               = this.transform.position;
        this.StartRot               = this.transform.rotation;
		
		this.Visuals.SetCarResources( car_resources );
        
		if ( this.Spline != null )
		{
			// Start pose is the spline point at startDist, moved sideways along the spline's local
			// x axis by startOffset; an offset of 2 places the car 2 units to that side of the
			// line.
			float tf = spline.DistanceToTF( startDist );
			this.StartRot  = spline.GetOrientationFast( tf );
			this.StartPos  = spline.InterpolateFast( tf ) + this.StartRot * new UnityEngine.Vector3( startOffset, 0.0f, 0.0f );
		
            this.StartSplineDist        = startDist;
            this.StartSplineSegment     = this.Spline.TFToSegment( this.Spline.DistanceToTF( this.StartSplineDist ) );
        }
		
        this.TorqueUpgradePercent = torqueUpgradePercent;
        this.BoostUpgradePercent = boostUpgradePercent;

        // Local cars lerp this component's own torque fields; other cars take tier defaults, then
        // event values replace them only when all four event values are positive.
        if( this.PlayerType == CarController.ePlayerType.Local )
        {
            this.FrontMotorTourque = Mathf.LerpUnclamped( this.ForwardTorqueFrontBase, this.ForwardTorqueFrontUpgraded, this.TorqueUpgradePercent );
            this.RearMotorTourque = Mathf.LerpUnclamped( this.ForwardTorqueRearBase, this.ForwardTorqueRearUpgraded, this.TorqueUpgradePercent );
        }
        else
        {
            if( tierData != null )
            {
                this.FrontMotorTourque = Mathf.LerpUnclamped( tierData.DefaultForwardTorqueFrontBase, tierData.DefaultForwardTorqueFrontUpgraded, this.TorqueUpgradePercent);
                this.RearMotorTourque = Mathf.LerpUnclamped( tierData.DefaultForwardTorqueRearBase, tierData.DefaultForwardTorqueRearUpgraded, this.TorqueUpgradePercent);
            }

            if( raceEvent != null &&
            raceEvent.OpponentForwardTorqueFrontBase > 0 && raceEvent.OpponentForwardTorqueFrontUpgraded > 0 && 
            raceEvent.OpponentForwardTorqueRearBase > 0 && raceEvent.OpponentForwardTorqueRearUpgraded > 0 )
            {
                this.FrontMotorTourque = Mathf.LerpUnclamped( raceEvent.OpponentForwardTorqueFrontBase, raceEvent.OpponentForwardTorqueFrontUpgraded, this.TorqueUpgradePercent );
                this.RearMotorTourque = Mathf.LerpUnclamped( raceEvent.OpponentForwardTorqueRearBase, raceEvent.OpponentForwardTorqueRearUpgraded, this.TorqueUpgradePercent );
            }

        }

        // If null, boost torques and drain durations keep their field defaults of zero on a new
        // car.
        if ( boost_settings != null )
        {
            //The BoostDrainDurationMin is used when teh car is at no boost upgrades
            this.BoostDrainDuration = boost_settings.BoostDrainDurationMin;
            this.BoostDrainDurationUpgraded = boost_settings.BoostDrainDurationUpgraded;

            // Percent to fraction: lerping 20 and 40 at upgrade 0.25 gives 25, so 0.25; with 600
            // front torque, boost adds 150.
            float bonus_torque_percent = Mathf.LerpUnclamped( boost_settings.BoostForcePercentMin, boost_settings.BoostForcePercentUpgraded, this.BoostUpgradePercent ) * 0.01f;
            this.BoostTorqueFront = FrontMotorTourque * bonus_torque_percent;
            this.BoostTorqueRear = RearMotorTourque * bonus_torque_percent;
        }


		this.Visuals.SetPhysics( this.Physics );
		this.Visuals.SetLod( lod );
		this.Visuals.ApplyVariant( variant );

		// Frontend cars get no trails, particles, floor placement or skidmarks.
		if ( playerType == ePlayerType.Frontend )
		{
			this.VisualSteerAngle = CarController.FrontEndSteerAngle;
		}
		else
		{
			this.Visuals.InitTrails();
			this.Visuals.CreateParticleSystems( this.GlobalParams, this.Physics.WheelColliders[ CarWheel.RearLeft ].radius );
			
            // Have non-frontend cars sit on top of the track floor
			this.StartPos = this.Physics.GetCarFloorPos( this.StartPos, this.StartRot );

			// AI wheels are shrunk to 0.3 and the difference is stored in WheelRadiusOffset; an
			// original radius of 0.35 gives an offset of 0.05.
			if ( this.PlayerType == ePlayerType.AI )
			{
                float radius                            = 0.3f;
                this.Visuals.WheelRadiusOffset          = this.Physics.WheelColliders[ 0 ].radius - radius;
				for ( int i = 0; i < CarWheel.Count; ++i )
				{
					this.Physics.WheelColliders[ i ].radius = radius;
				}
            }

            // Skidmarks go on the two rear wheels only, and are skipped when the shader LOD is 2
            // or there is no prefab.
            if( ShaderLods.Lod != 2 && this.SkidmarkRendererPrefab != null )
            {
                this.CreateSkidmarkRenderers( this.SkidmarkRendererPrefab, "SkidmarkRenderer_RL", CarWheel.RearLeft );
                this.CreateSkidmarkRenderers( this.SkidmarkRendererPrefab, "SkidmarkRenderer_RR", CarWheel.RearRight );
            }

        }

        this.CarStartData = car_start_data;
		this.RaceStartTorqueBoostFront = 0.0f;
		this.RaceStartTorqueBoostRear = 0.0f;
		this.RaceStartTorqueBoostTime = 0.0f;
		
        Reset();
	}

	/// <summary>
	/// Can be called again to put the car back at its start: it restores the pose, zeroes motion,
	/// holds the brakes, rewinds spline tracking and boost, returns to Intro and picks random revs
	/// inside the idle band.
	/// </summary>
	public void Reset()
	{
        this.transform.position = this.StartPos;
		this.transform.rotation = this.StartRot;
		this.Rigidbody.velocity = Vector3.zero;
		this.Rigidbody.angularVelocity = Vector3.zero;

		for ( int i = 0; i < CarWheel.Count; ++i )
		{
			this.Physics.WheelColliders[ i ].motorTorque = 0;
			this.Physics.WheelColliders[ i ].brakeTorque = this.BrakeTorque;
		}
		
		if ( this.Spline != null )
		{
			this.CurrentSplineDist		= this.StartSplineDist;
			this.CurrentSplineSegment	= this.StartSplineSegment;
            this.CurrentSplineTangent   = this.Spline.GetTangentByDistance( this.CurrentSplineDist );
        }

		// With the fill mechanic on, boost must be earned by drifting; with it off, boost is full
		// from the start.
		this.Boost                      = UseBoostFillMechanic ? 0.0f : 1.0f;
		this.Boosting                   = false;
        this.HasBoosted                 = false;
        this.RaceState                  = eRaceState.Intro;

		// Example: m_min_revs 1000 and a range of 10 give a band of 900 to 1100, and starting revs
		// are picked at random inside it.
		this.RevIdleZoneStart           = this.CarStartData.m_min_revs * ( ( 100.0f - this.RevIdleZoneRangePercent ) * 0.01f );
		this.RevIdleZoneEnd             = this.CarStartData.m_min_revs * ( ( 100.0f + this.RevIdleZoneRangePercent ) * 0.01f );
		this.CurrentRevs                = UnityEngine.Random.Range( this.RevIdleZoneStart, this.RevIdleZoneEnd );
		this.AcceleratorPressed         = false;

		this.RaceStartTorqueBoostFront  = 0.0f;
		this.RaceStartTorqueBoostRear   = 0.0f;
		this.RaceStartTorqueBoostTime   = 0.0f;

        this.RevCounterResult           = CarController.RevCounterResultType.None;

        if ( this.PlayerType == ePlayerType.Local )
        {
            // The local car gets a new tracker on every Reset, so the tracking state starts fresh.
            this.SkillActionTracking    = new CarSkillActionTracking( this );
        }
	}

    /// <summary>
    /// The instantiated renderer is named and bound to one wheel collider and this car; it is not
    /// parented to the car.
    /// </summary>
    private void CreateSkidmarkRenderers( GameObject prefab, string objectName, int wheel )
    {
        GameObject  skidmark_rl = ( GameObject )GameObject.Instantiate( prefab );
        if ( skidmark_rl != null )
        {
            SkidMarkRenderer    skidmark_renderer   = skidmark_rl.GetComponent< SkidMarkRenderer >();
            skidmark_renderer.name                  = objectName;
            skidmark_renderer.Initialise( this.Physics.WheelColliders[ wheel ], this );
        }
    }

    #endregion

    #region Mechanics

    /// <summary>
    /// Signed heading change in degrees between the spline lookAhead ahead and CurrentSplineAngle.
    /// Both come from Atan2, so the raw difference lies within plus or minus 360, and one wrap
    /// brings it into plus or minus 180. Example: current 170 and ahead -170 give -340, which wraps
    /// to +20.
    /// </summary>
    public float GetRelativeSplineAngle( float lookAhead )
	{
		float			segment_t;
		CurvySplineSegment	spline_segment	= this.Spline.TFToSegment( this.Spline.DistanceToTF( this.CurrentSplineDist + lookAhead ), out segment_t );
		UnityEngine.Vector3	tangenta		= spline_segment.GetTangentFast( segment_t );

		float	spline_angle		= Mathf.Atan2( tangenta.x, tangenta.z ) * Mathf.Rad2Deg;
		float	angle_diff			= spline_angle - this.CurrentSplineAngle;
		if ( angle_diff > 180 )
		{
			angle_diff -= 360;
		}
		else if ( angle_diff < -180 )
		{
			angle_diff += 360;
		}

		return angle_diff;
	}

	/// <summary>
	/// Called by the driver each step: steering scales MaxSteerAngle and throttle scales motor
	/// torque. Only Racing uses throttle; the other states coast, spin or freeze, and steering
	/// smoothing and spline tracking run in every state.
	/// </summary>
	public void UpdateWheelForces( float steering, float throttle )
	{
		if ( this.RaceState == eRaceState.Racing )
		{
			float	brake = 0;

            // Example at full throttle: 575 base plus 57.5 start boost plus 115 boost gives 747.5
            // per front wheel.
            float front_motor_torque    = this.FrontMotorTourque    * throttle;
            float rear_motor_torque     = this.RearMotorTourque     * throttle;

			front_motor_torque += this.RaceStartTorqueBoostFront;
			rear_motor_torque += this.RaceStartTorqueBoostRear;
			
			if ( this.Boosting )
			{
				front_motor_torque += this.BoostTorqueFront;
				rear_motor_torque += this.BoostTorqueRear;
			}

			float	brakeTorque	= this.BrakeTorque * brake;


            //Directly Apply forward torque
            this.Physics.WheelColliders[ CarWheel.FrontLeft ].motorTorque   = front_motor_torque;
            this.Physics.WheelColliders[ CarWheel.FrontRight ].motorTorque  = front_motor_torque;

            this.Physics.WheelColliders[ CarWheel.RearLeft ].motorTorque    = rear_motor_torque;
            this.Physics.WheelColliders[ CarWheel.RearRight ].motorTorque   = rear_motor_torque;

			for ( int i = 0; i < CarWheel.Count; ++i )
			{
				this.Physics.WheelColliders[ i ].brakeTorque = brakeTorque;
			}
		}
		else if ( this.RaceState == eRaceState.Finishing )
		{
			// Counts down by the distance covered this frame; once it reaches zero the wheels are
			// released and the car spins to a stop.
			this.FinishingDist -= this.SpeedMS * Time.deltaTime;
			if ( this.FinishingDist <= 0 )
			{
				this.RaceState  = eRaceState.Finished;
				this.FinishedTime = 0;
				
				for ( int i = 0; i < CarWheel.Count; ++i )
				{
					this.Physics.WheelColliders[ i ].motorTorque = 0;
                    this.Physics.WheelColliders[ i ].brakeTorque = 0;
				}
			}
		}
		else if ( this.RaceState == eRaceState.Finished )
		{
			// Velocity loses 2.5 percent per call; even and odd finish positions spin opposite
			// ways, with torque only in the first half second. Overwriting steering also turns the
			// front wheels to 1.25 times MaxSteerAngle.
			this.Rigidbody.velocity *= 0.975f;
            steering = ( this.FinishedPos & 0x01 ) != 0 ? 1.25f : -1.25f;

			this.FinishedTime += Time.deltaTime;
			if ( this.FinishedTime < 0.5f )
			{
				this.Rigidbody.AddTorque( this.transform.up * steering * 4500 );
			}
		}
		else if ( this.RaceState == eRaceState.RestartingPosition )
		{
			// Held still while ResetCarPosition waits to teleport the car.
			this.Rigidbody.velocity = Vector3.zero;
			for ( int i = 0; i < CarWheel.Count; ++i )
            {
                this.Physics.WheelColliders[ i ].motorTorque = 0;
                this.Physics.WheelColliders[ i ].brakeTorque = 0;
            }
        }

		// Example: at 60 frames a second a target of 30 degrees is reached by SteerAngle in two
		// frames and by VisualSteerAngle in nine.
		this.TargetSteerAngle = steering * this.MaxSteerAngle;

		// Can't go straight away
		if ( this.TargetSteerAngle > this.SteerAngle )
		{
			this.SteerAngle = Mathf.Min( this.SteerAngle + this.SteerAngleRateChange * Time.deltaTime, this.TargetSteerAngle );
		}
		else if ( this.TargetSteerAngle < this.SteerAngle )
		{
			this.SteerAngle = Mathf.Max( this.SteerAngle - this.SteerAngleRateChange * Time.deltaTime, this.TargetSteerAngle );
		}
		
		if ( this.TargetSteerAngle > this.VisualSteerAngle )
		{
			this.VisualSteerAngle = Mathf.Min( this.VisualSteerAngle + this.VisualSteerAngleRateChange * Time.deltaTime, this.TargetSteerAngle );
		}
		else if ( this.TargetSteerAngle < this.VisualSteerAngle )
		{
			this.VisualSteerAngle = Mathf.Max( this.VisualSteerAngle - this.VisualSteerAngleRateChange * Time.deltaTime, this.TargetSteerAngle );
		}
		
		this.Physics.WheelColliders[ CarWheel.FrontRight ].steerAngle = this.SteerAngle;
		this.Physics.WheelColliders[ CarWheel.FrontLeft  ].steerAngle = this.SteerAngle;
        
        // Runs after forces so later readers of CurrentSplineDist see this step's position.
        UpdateCurrentSplineSegment();
	}

    /// <summary>
    /// Searches only the neighbouring segments so tracking cannot jump to a far part of the track.
    /// With no spline the segment is null and nothing changes, and a result of -1 keeps the
    /// previous values.
    /// </summary>
    private void UpdateCurrentSplineSegment()
    {
        if ( this.CurrentSplineSegment == null )
        {
            return;
        }

        this.SplineSegmentBuffer[ 0 ]   = this.CurrentSplineSegment.PreviousSegment;
        this.SplineSegmentBuffer[ 1 ]   = this.CurrentSplineSegment;
        this.SplineSegmentBuffer[ 2 ]   = this.CurrentSplineSegment.NextSegment;

        float   tf = this.Spline.GetNearestPointTFExt( this.transform.position, this.SplineSegmentBuffer );
        if ( tf == -1.0f )
        {
            return;
        }

        float                   segment_t;
        this.CurrentSplineSegment                       = this.Spline.TFToSegment( tf, out segment_t );
        this.CurrentSplineDist                          = this.Spline.TFToDistance( tf );
        this.CurrentSplineTangent                       = this.CurrentSplineSegment.GetTangentFast( segment_t );
        // Heading in degrees measured from +Z toward +X, the same convention as CarWorldAngle and
        // GetRelativeSplineAngle.
        this.CurrentSplineAngle                         = Mathf.Atan2( this.CurrentSplineTangent.x, this.CurrentSplineTangent.z ) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Returns a velocity factor of 1 or less that FixedUpdate multiplies in each step. Curvature
    /// is the absolute heading change over AutoBrakeLookAhead divided by that distance. Braking
    /// begins when curvature first crosses AutoBrakeLineSplineCurvature and ends once the braking
    /// line is passed.
    /// </summary>
    private float GetAutoBrakeVelocityScale()
	{
		float	brakeForce = Mathf.Abs( this.GetRelativeSplineAngle( this.GlobalParams.AutoBrakeLookAhead ) );
		switch ( this.BrakingState )
		{
			case eBrakingState.OnStraight:
			{
				if ( brakeForce / this.GlobalParams.AutoBrakeLookAhead >= this.GlobalParams.AutoBrakeLineSplineCurvature &&
					 this.LastAutoBrakeCurvature / this.GlobalParams.AutoBrakeLookAhead < this.GlobalParams.AutoBrakeLineSplineCurvature )
				{
					this.BrakingState               = eBrakingState.Braking;
					this.BrakingLineSplineDist      = this.CurrentSplineDist + this.GlobalParams.AutoBrakeLookAhead;
					// The target speed drops as the turn beyond the line tightens. Example: 20
					// more degrees over the next 30 units, a multiplier of 0.5 and an offset of 30
					// give 20 m/s, converted to MPH.
					float targetBrakingForce        = Mathf.Abs( this.GetRelativeSplineAngle( this.GlobalParams.AutoBrakeLookAhead + 30 ) ) - brakeForce;
					this.BrakingLineTargetSpeedMPH  = ( targetBrakingForce * -this.GlobalParams.AutoBrakeLineSpeedMultiplier + this.GlobalParams.AutoBrakeLineSpeedOffset ) * MathUtils.MS2MPH;
				}
			}
			break;

			case eBrakingState.Braking:
			{
				// Handles looping past the spline end: with length 1000, a line at 995 and the car
				// at 5, 990 becomes -10, so the line counts as passed.
				float relativeSplineDist = this.BrakingLineSplineDist - this.CurrentSplineDist;
				if ( relativeSplineDist > this.Spline.Length * 0.5f )
				{
					relativeSplineDist -= this.Spline.Length;
				}

				if ( relativeSplineDist >= 0.0f )
				{
					// Example: 60 MPH against a 40 MPH target with 50 units left and strength 0.1
					// gives 1 - 0.04 = 0.96. Returning here skips the LastAutoBrakeCurvature
					// update.
					return 1.0f - Mathf.Clamp01( ( this.SpeedMPH - this.BrakingLineTargetSpeedMPH ) / relativeSplineDist * this.GlobalParams.AutoBrakeStrength );
				}
				else
				{
					this.BrakingState = eBrakingState.WaitingForStraight;
				}
			}
			break;

			case eBrakingState.WaitingForStraight:
			{
				if ( brakeForce / this.GlobalParams.AutoBrakeLookAhead <= this.GlobalParams.CornerEndSplineCurvature )
				{
					this.BrakingState = eBrakingState.OnStraight;
				}
			}
			break;
		}
		
		this.LastAutoBrakeCurvature = brakeForce;
		return 1.0f;
	}

    #endregion Mechanics

    #region Updates

	/// <summary>
	/// Order matters: slip and drift angle come first, then forces, clamps, boost and auto-brake,
	/// then floor materials are rebuilt for the next step, and speed is measured last from the
	/// scaled velocity.
	/// </summary>
	private void FixedUpdate()
	{
		if ( this.PlayerType == ePlayerType.Frontend )
		{
			return;
		}

		// Calc sideslip
		float	sidewaysSlipSum	= 0;
		int		slipCount		= 0;
        this.NumWheelsOnGround  = 0;
		for ( int i = 0; i < CarWheel.Count; ++i )
		{
			WheelHit	hit;
			if ( this.Physics.WheelColliders[ i ].GetGroundHit( out hit ) )
			{
				if ( i == CarWheel.RearLeft || i == CarWheel.RearRight )
				{
					sidewaysSlipSum	+= hit.sidewaysSlip;
					++slipCount;
				}
				++this.NumWheelsOnGround;
			}
		}
	
		if ( slipCount > 0 )
		{
			this.SideSlip		= sidewaysSlipSum / slipCount;
			this.SideSlipAbs	= Mathf.Abs( this.SideSlip );
		}
		
		// Calc drift angle
		this.CarWorldAngle			= Mathf.Atan2( this.transform.forward.x, this.transform.forward.z ) * Mathf.Rad2Deg;
		float	moveAngle			= Mathf.Atan2( Rigidbody.velocity.x, Rigidbody.velocity.z ) * Mathf.Rad2Deg;
		// Angle between facing and travel direction, wrapped into plus or minus 180 the same way
		// as GetRelativeSplineAngle.
		this.DriftAngle				= this.CarWorldAngle - moveAngle;
		if ( this.DriftAngle > 180 )
		{
			this.DriftAngle -= 360;
		}
		else if ( this.DriftAngle < -180 )
		{
			this.DriftAngle += 360;
		}
		this.DriftAngleAbs			= Mathf.Abs( this.DriftAngle );

		// Apply some downforce
		float	downforce = this.SpeedMS * this.SpeedMS * this.DownForce;
		this.Rigidbody.AddForce( -this.transform.up * downforce );

		// Always forward along the car, and it grows with slip in either direction.
		float driftSpeedAssistForce = this.SideSlipAbs * this.DriftSpeedAssistScale;
		this.Rigidbody.AddForce( this.transform.forward * driftSpeedAssistForce );

		// Counter/Assist drift
		float	driftForceTorque	= 0.0f;
		float	driftForceDir		= Mathf.Sign( this.SideSlip );
		// Negative when steering opposes the slip direction, which is counter-steering.
		float	toque				= this.TargetSteerAngle * this.SideSlip;
		
		// Counter-steer
		if ( toque < 0 &&
			 this.SideSlipAbs > this.DriftAssistSideSlipStart &&
			 this.SideSlipAbs < this.DriftAssistSideSlipEnd )
		{
			// Example: slip 0.225 with the defaults gives a percent of 0.5 and a sine of 1, so the
			// full DriftAssistScale is applied against the slip direction.
			float	percent		= ( this.SideSlipAbs - this.DriftAssistSideSlipStart ) / ( this.DriftAssistSideSlipEnd - this.DriftAssistSideSlipStart );
			driftForceTorque    = Mathf.Sin( percent * Mathf.PI ) * DriftAssistScale * -driftForceDir;
		}
	
		// Example: slip 0.3 with start 0.1 and scale 3000 gives 600 in the slip direction, scaled
		// by 1 when not counter-steering or by percentBase when counter-steering.
		float percentBase = Mathf.LerpUnclamped( DriftCounterAlwaysActivePercentBase, DriftCounterAlwaysActivePercentUpgraded, TorqueUpgradePercent );
		float counterPercent = toque >= 0 ? 1.0f : percentBase;
		if ( this.SideSlipAbs >= this.DriftCounterSideSlipStart )
		{
			driftForceTorque += ( this.SideSlipAbs - this.DriftCounterSideSlipStart ) * DriftCounterScale * driftForceDir * counterPercent;
		}
		
		if ( driftForceTorque != 0.0f )
		{
			this.Rigidbody.AddTorque( this.transform.up * driftForceTorque );
		}

		// Clamp angularVel
		Vector3	angVel			= this.Rigidbody.angularVelocity;
		float	absAngVelY		= Mathf.Abs( angVel.y );
		if ( absAngVelY > this.AngVelMax )
		{
			// Scales the yaw rate down and keeps its sign: a yaw of -3 with a cap of 1.5 becomes
			// -1.5, and the x and z rates are left alone.
			angVel.y *= this.AngVelMax / absAngVelY;
		}
		this.Rigidbody.angularVelocity = angVel;
		
		// Update time in air
		if ( this.NumWheelsOnGround == 0 )
		{
			// Grows only while all four wheels are off the ground, and resets on any contact.
			this.TimeInAir += Time.fixedDeltaTime;
		}
		else
		{
			this.TimeInAir = 0;
		}
		
		// Stabliserise if time in the air
		if ( this.TimeInAir > this.GlobalParams.AutoLevelMinAirTime )
		{
			if ( this.GlobalParams.StabilizeNoseDive )
			{
				// Acos of forward.y is the angle between the nose and world up: 90 when level,
				// larger as the nose drops. Inside the resist window the pushback grows linearly
				// and is capped by NoseDiveResistForceMax.
				float	noseAngle	= Mathf.Acos( this.transform.forward.y ) * Mathf.Rad2Deg;
				if ( noseAngle > this.GlobalParams.NoseDiveResistAngle &&
					 noseAngle < this.GlobalParams.NoseDiveResistAngleMax )
				{
					float	forceMag = Mathf.Min( ( noseAngle - this.GlobalParams.NoseDiveResistAngle ) * this.GlobalParams.NoseDiveResistForceScale, this.GlobalParams.NoseDiveResistForceMax );
					this.Rigidbody.AddTorque( this.transform.right * -forceMag );
				}
				else
				{
					if ( this.GlobalParams.ApplyJumpForces &&
						 Vector3.Dot( this.transform.up, Vector3.down ) < 0.0f )
					{
						float	forceDown = this.TimeInAir * this.GlobalParams.JumpDownForce;
						this.Rigidbody.AddForce( -this.transform.up * forceDown );

						float jumpTorque = this.TimeInAir * this.GlobalParams.JumpDownTorque;
						this.Rigidbody.AddTorque( this.transform.right * jumpTorque );
					}
				}
			}
			else
			{
				if ( this.GlobalParams.ApplyJumpForces &&
					 Vector3.Dot( this.transform.up, Vector3.down ) < -0.2f )
				{
					float	forceDown = this.TimeInAir * this.GlobalParams.JumpDownForce;
					this.Rigidbody.AddForce( -this.transform.up * forceDown );

					float jumpTorque = this.TimeInAir * this.GlobalParams.JumpDownTorque;
					this.Rigidbody.AddTorque( this.transform.right * jumpTorque );
				}
			}
			
			if ( this.GlobalParams.StabilizeSidewaysRoll )
			{
				float	targetSideAngle	= 90;
				// Zero when the car's right axis is level; its sign shows which side is raised,
				// and the torque about forward opposes it, capped by SidewaysRollResistForceMax.
				float	sideAngle		= targetSideAngle - Mathf.Acos( this.transform.right.y ) * Mathf.Rad2Deg;
				float	absSideAngle	= Mathf.Abs( sideAngle );
				if ( absSideAngle > this.GlobalParams.SidewaysRollResistAngle &&
					 absSideAngle < this.GlobalParams.SidewaysRollResistAngleMax )
				{
					float	forceMag = Mathf.Min( ( absSideAngle - this.GlobalParams.SidewaysRollResistAngle ) * this.GlobalParams.SidewaysRollResistForceScale, this.GlobalParams.SidewaysRollResistForceMax ) * -Mathf.Sign( sideAngle );
					this.Rigidbody.AddTorque( this.transform.forward * forceMag );
				}
			}
		}
		
		// Example with defaults: slip 0.3 gives 0.15 / 0.3 = 0.5.
		this.SkidmarkPressure = Mathf.Clamp01( ( this.SideSlipAbs - this.SkidmarkSideSlipStart ) / this.SkidmarkSideSlipFull );

        //Only apply boost torque if super boost isn't active
        if ( !PlayerSuperBoostModeActive )
        {
            // Filling stops for good once a boost has drained fully, because HasBoosted stays set
            // until Reset. Example: a 5-second fill at a 0.02 step adds 0.004 per drifting step.
            if ( !Boosting && UseBoostFillMechanic && !HasBoosted )
            {
                if( this.SideSlipAbs > BoostFillSideSlipStart )
                {
                    float boostDuration = Mathf.LerpUnclamped( BoostFillDuration, BoostFillDurationUpgraded, BoostUpgradePercent );
                    this.Boost = Mathf.Min( this.Boost + Time.fixedDeltaTime / boostDuration, 1.0f );
                }
            }
            else if ( Boosting )
            {
                float boostDrainDuration = Mathf.LerpUnclamped( this.BoostDrainDuration, this.BoostDrainDurationUpgraded, this.BoostUpgradePercent );
                this.Boost = Mathf.Max( this.Boost - Time.fixedDeltaTime / boostDrainDuration, 0.0f );

                // Boost ends only when the drain reaches exactly zero, which the Max clamp makes
                // certain.
                this.Boosting = ( this.Boost != 0.0f );
                if ( !this.Boosting )
                {
                    this.HasBoosted = true;
                }
            }
        }

        // Auto-brake
        float	autoBrakeScale = GetAutoBrakeVelocityScale();
		this.Rigidbody.velocity *= autoBrakeScale;
		
		this.Rigidbody.velocity *= this.FloorMaterialVelocityScale;
		float	particleEmissionRate = 0.0f;
		// Emission is zero unless slip passes the start value and a main camera is within the max
		// distance. Example: half the slip window at half the max distance gives the multiplier
		// times 0.25.
		if ( this.SideSlipAbs > this.Visuals.WheelDriftEmissionStartSlip &&
			 Camera.main != null )
		{
			float	distFromCam = Vector3.Distance( Camera.main.transform.position, this.Visuals.VisualBodyTransform.position );
			if ( distFromCam < this.Visuals.WheelDriftEmissionMaxDist )
			{
				float	driftPercent		= Mathf.Min( ( this.SideSlipAbs - this.Visuals.WheelDriftEmissionStartSlip ) / ( this.Visuals.WheelDriftEmissionEndSlip - this.Visuals.WheelDriftEmissionStartSlip ), 1.0f );
				float	distScale			= 1.0f - Mathf.Min( distFromCam / this.Visuals.WheelDriftEmissionMaxDist );
				particleEmissionRate		= this.Visuals.WheelDriftEmissionMultiplier * driftPercent * distScale;
			}
		}

		// Update floor materials
		this.FloorMaterialVelocityScale		= 1.0f;
		this.FloorMaterialResetCount		= 0;
		for ( int i = 0; i < CarWheel.Count; ++i )
		{
			this.UpdateWheelProperties( i, particleEmissionRate );
		}
		
		// Get final stats
		this.SpeedMS = this.Rigidbody.velocity.magnitude;
		this.SpeedMPH = this.SpeedMS * MathUtils.MS2MPH;
		this.Visuals.UpdateBodyRoll( this.CurrentSplineTangent, this.SpeedMS, this.CarWorldAngle );
		
		// After CarStuckResetTime seconds below CarStuckResetSpeed while Racing, the reset count
		// is forced to full, so Update resets the car just as it would for a Reset floor.
		if ( this.RaceState == eRaceState.Racing &&
			 this.SpeedMPH < this.GlobalParams.CarStuckResetSpeed )
		{
			this.CarStuckTimer += Time.fixedDeltaTime;
			if ( this.CarStuckTimer >= this.GlobalParams.CarStuckResetTime )
			{
				this.FloorMaterialResetCount	= CarWheel.Count;
				this.CarStuckTimer	= 0.0f;
			}
		}
		else
			this.CarStuckTimer	= 0.0f;

		if ( this.SkillActionTracking != null &&
			 this.RaceState == eRaceState.Racing )
		{
			this.SkillActionTracking.UpdateTrackers();
		}
	}

	/// <summary>
	/// Per-frame work: wheel visuals and lighting, reset triggering, blinking, boost trails, the B
	/// key, the intro rev counter and expiry of the start boost.
	/// </summary>
	private void Update()
	{
		float	rpmFL	= this.Physics.WheelColliders[ CarWheel.FrontLeft ].rpm;
		float	rpmFR	= this.Physics.WheelColliders[ CarWheel.FrontRight ].rpm;
		// Revolutions per minute times circumference over 60 gives m/s: 600 rpm at radius 0.3
		// gives about 18.85 m/s before conversion to MPH.
		float	rpmF	= ( rpmFL + rpmFR ) * 0.5f + this.Visuals.WheelRadiusOffset;
		float	radiusF	= this.Physics.WheelColliders[ CarWheel.FrontLeft ].radius * Mathf.PI * 2.0f;
		float	mphF	= rpmF * radiusF / 60.0f * MathUtils.MS2MPH;

		float	rpmRL	= this.Physics.WheelColliders[ CarWheel.RearLeft ].rpm;
		float	rpmRR	= this.Physics.WheelColliders[ CarWheel.RearRight ].rpm;
		float	rpmR	= ( rpmRL + rpmRR ) * 0.5f + this.Visuals.WheelRadiusOffset;
		float	radiusR	= this.Physics.WheelColliders[ CarWheel.RearLeft ].radius * Mathf.PI * 2.0f;
		float	mphR	= rpmR * radiusR / 60.0f * MathUtils.MS2MPH;
		
		// Update visuals
		this.Visuals.UpdateVisualWheels( this.Physics.WheelColliders, this.VisualSteerAngle, mphF, mphR );
		
		InterpolatedSplineLightingNode	lights		= InterpolatedSplineLighting.GetLights( this.LightingNode, this.Visuals.VisualBodyTransform.position );
		ActiveReflectionCubemaps		reflections	= ReflectionCubemaps.GetActiveReflections( this.Visuals.VisualBodyTransform.position );
		this.Visuals.UpdateLighting( lights, reflections );

		// Check for resetting
		if ( ( this.RaceState != eRaceState.RestartingPosition && this.FloorMaterialResetCount == CarWheel.Count ) ||
			 ( this.PlayerType == ePlayerType.Local && Input.GetKeyDown( KeyCode.R ) ) )
		{
            StartCoroutine( this.ResetCarPosition() );
		}
		
		if ( this.FlashTimer > 0.0f )
		{
			this.FlashTimer = Mathf.Max( this.FlashTimer - Time.deltaTime, 0.0f );
			// Visibility flips every 1/8 second over the one-second flash; at zero the remainder
			// is 0, so the car ends visible.
			bool	visible = ( this.FlashTimer * 8.0f % 2.0f ) < 1.0f;
			this.Visuals.VisualBodyTransform.gameObject.SetActive( visible );
			foreach ( GameObject wheel in this.Visuals.WheelMeshes )
			{
				wheel.gameObject.SetActive( visible );
			}
		}

		this.Visuals.SetTrailsEnabled( this.Boosting );

        // Works for any car, but OnBoostClick acts only for the local car while Racing with a full
        // boost.
        if ( UnityEngine.Input.GetKeyDown( KeyCode.B ) )
        {
			this.OnBoostClick();
        }

		// Intro-only rev counter for the local car: the accelerator drives revs up, hitting the
		// redline forces a short ignore window, and letting go inside the idle band makes revs
		// wander up and down.
		if ( RaceController.UseRaceStartMechanic &&
             this.PlayerType == ePlayerType.Local &&
             this.RaceState == eRaceState.Intro )
		{
			bool	accelerating		= false;
			float	revCounterMinValue	= this.RevIdleZoneStart;
			float	revCounterMaxValue	= this.CarStartData.m_max_revs;
			float	revWanderEasing		= 1.0f;
			if ( this.AcceleratorPressed )
			{
				if ( this.RevRedlineZoneAcceleratorIgnoredActiveTime > 0.0f )
				{
					this.RevRedlineZoneAcceleratorIgnoredActiveTime -= Time.deltaTime;
				}
				else if ( this.CurrentRevs >= this.CarStartData.m_max_revs )
				{
					this.RevRedlineZoneAcceleratorIgnoredActiveTime = this.RevRedlineZoneAcceleratorIgnoredTime;
				}
				else
				{
					accelerating = true;
				}
			}
			else if ( this.CurrentRevs >= this.RevIdleZoneStart &&
			          this.CurrentRevs <= this.RevIdleZoneEnd )
			{
				// The held direction expires after a random 0.2 to 0.5 seconds, or at once if revs
				// touch either edge of the band. The chance of flipping is 1 minus BellCurve of
				// the position in the band, 0 at the start and 1 at the end.
				bool	resetWanderTime = true;
				if ( this.RevIdleZoneWanderActiveTime > 0.0f &&
				     this.CurrentRevs > this.RevIdleZoneStart &&
				     this.CurrentRevs < this.RevIdleZoneEnd )
				{
					resetWanderTime = false;
					this.RevIdleZoneWanderActiveTime -= Time.deltaTime;
				}
				
				if ( resetWanderTime )
				{
					float	zoneRange		= this.RevIdleZoneEnd - this.RevIdleZoneStart;
					float	zoneRevsDelta	= this.CurrentRevs - this.RevIdleZoneStart;
					float	revsPercent		= zoneRevsDelta / zoneRange;
					float	changePercent	= 1.0f - EasingFunctions.BellCurve( revsPercent );

					if ( UnityEngine.Random.value < changePercent )
					{
						this.RevIdleZoneAccelerating = !this.RevIdleZoneAccelerating;
					}
					
					this.RevIdleZoneWanderActiveTime = UnityEngine.Random.Range( this.RevIdleZoneWanderTimeMin, this.RevIdleZoneWanderTimeMax );
				}
				
				accelerating		= this.RevIdleZoneAccelerating;
				revCounterMaxValue	= this.RevIdleZoneEnd;
				revWanderEasing		= this.RevIdleZoneWanderDamping;
			}
			
			this.CurrentRevs		+= this.CarStartData.AccelerationCurveValue( this.CurrentRevs, accelerating ) * revWanderEasing * Time.deltaTime;
			// The floor is always the idle band start, so revs never drop below it; the ceiling is
			// m_max_revs, or the band end while wandering.
			this.CurrentRevs		= Mathf.Clamp( this.CurrentRevs, revCounterMinValue, revCounterMaxValue );

		}

		// Front and rear start boosts are cleared together when the timer passes zero.
		if ( this.RaceStartTorqueBoostTime > 0.0f )
		{
			this.RaceStartTorqueBoostTime -= Time.deltaTime;
			if ( this.RaceStartTorqueBoostTime <= 0.0f )
			{
				this.RaceStartTorqueBoostFront = 0.0f;
				this.RaceStartTorqueBoostRear = 0.0f;
			}
		}
	}

    #endregion Updates

    #region Coroutines

    /// <summary>
    /// Targets the spline point at CurrentSplineDist placed on the floor, then retries every 0.1
    /// seconds until no other car body overlaps the car box there. It then teleports the car,
    /// clears its motion, flashes it for a second and always ends in Racing.
    /// </summary>
    private System.Collections.IEnumerator ResetCarPosition()
	{
		this.RaceState = eRaceState.RestartingPosition;

		float   tf			= this.Spline.DistanceToTF( this.CurrentSplineDist );
        Vector3 splinePos   = this.Spline.InterpolateFast( tf );
		this.CarRestartRot	= this.Spline.GetOrientationFast( tf );
		this.CarRestartPos	= this.Physics.GetCarFloorPos( splinePos, this.CarRestartRot );

		bool	canRestart = false;
		while ( !canRestart )
		{
			// Set again on every try so the car keeps blinking while it waits.
			this.FlashTimer = 1.0f;
			canRestart = true;
			
			int	numOverlaps = UnityEngine.Physics.OverlapBoxNonAlloc( this.CarRestartPos + this.GlobalParams.CarCollisionOffset, this.GlobalParams.CarCollisionSize, this.CarHitColliders, this.CarRestartRot, this.CarBodyLayerId );
			if ( numOverlaps > 0 )
			{
				for ( int i = 0; i < numOverlaps; ++i )
				{
					Collider collider = this.CarHitColliders[ i ];

					// Colliders belonging to this car's own hierarchy are ignored; any other root
					// blocks the restart.
					if ( collider.transform.root.gameObject != this.gameObject )
					{
						canRestart = false;
					}
				}
			}

			if ( !canRestart )
			{
				yield return new WaitForSeconds( 0.1f );
			}
		}
		
		this.transform.position		= this.CarRestartPos;
		this.transform.rotation		= this.CarRestartRot;
		this.Rigidbody.velocity		= Vector3.zero;
		this.Rigidbody.angularVelocity = Vector3.zero;
		this.SpeedMS				= 0.0f;
		this.SpeedMPH				= 0.0f;
		this.TimeInAir				= 0.0f;
		this.FloorMaterialResetCount = 0;
		this.FlashTimer				= 1.0f;
		this.RaceState				= eRaceState.Racing;

    }

    #endregion Coroutines

    #region Events

    /// <summary>
    /// Every car enters Racing; only the local car picks a start torque boost from its revs and
    /// resets the shared finish counter. Example: a perfect percent of 50 with 600 front torque
    /// adds 300 for the perfect duration.
    /// </summary>
    public void RaceStarted()
	{
		this.RaceState		= eRaceState.Racing;
		
		if ( this.PlayerType == ePlayerType.Local )
		{
			if ( RaceController.UseRaceStartMechanic )
			{
				if ( this.CarStartData.InPerfectRange( this.CurrentRevs ) )
				{
					this.RaceStartTorqueBoostFront      = this.CarStartData.m_perfect_start_torque_boost_percent * 0.01f * FrontMotorTourque;
					this.RaceStartTorqueBoostRear       = this.CarStartData.m_perfect_start_torque_boost_percent * 0.01f * RearMotorTourque;
					this.RaceStartTorqueBoostTime       = this.CarStartData.m_perfect_start_torque_boost_duration;
					this.RevCounterResult               = RevCounterResultType.Perfect;
				}
				else if ( this.CarStartData.InGoodRange( this.CurrentRevs ) )
				{
					this.RaceStartTorqueBoostFront      = this.CarStartData.m_good_start_torque_boost_percent * 0.01f * FrontMotorTourque;
					this.RaceStartTorqueBoostRear       = this.CarStartData.m_good_start_torque_boost_percent * 0.01f * RearMotorTourque;
					this.RaceStartTorqueBoostTime       = this.CarStartData.m_good_start_torque_boost_duration;
					this.RevCounterResult               = RevCounterResultType.Good;
				}
				else
				{
					this.RaceStartTorqueBoostFront      = this.CarStartData.m_bad_start_torque_boost_percent * 0.01f * FrontMotorTourque;
					this.RaceStartTorqueBoostRear       = this.CarStartData.m_bad_start_torque_boost_percent * 0.01f * RearMotorTourque;
					this.RaceStartTorqueBoostTime       = this.CarStartData.m_bad_start_torque_boost_duration;
					this.RevCounterResult               = RevCounterResultType.Bad;
				}
			}
			else
			{
				this.RaceStartTorqueBoostFront          = this.CarStartData.m_good_start_torque_boost_percent * 0.01f * FrontMotorTourque;
				this.RaceStartTorqueBoostRear           = this.CarStartData.m_good_start_torque_boost_percent * 0.01f * RearMotorTourque;
				this.RaceStartTorqueBoostTime           = this.CarStartData.m_good_start_torque_boost_duration;
				this.RevCounterResult                   = RevCounterResultType.None;
			}

            // Super boost starts fully boosted, and FixedUpdate skips draining while the mode is
            // active.
            if ( PlayerSuperBoostModeActive )
            {
                this.Boosting   = true;
                this.Boost      = 1.0f;
            }
		
			FinishedCount                               = 0;
		}
	}
	
	public void RaceFinished()
	{
		if ( this.SkillActionTracking != null )
		{
			this.SkillActionTracking.RaceFinished();
		}
	}
	
	/// <summary>
	/// Only Racing cars react. Crossing the finish takes the next finish slot: with 5 opponents the
	/// first car gets FinishedPos 0 and coasts (5 - 1) * 6 = 24 units. Tutorial prompts fire only
	/// for the local car before the race step is completed, and the boost prompt only with a full
	/// boost.
	/// </summary>
	private void OnTriggerEnter( Collider other )
	{
		if ( this.RaceState == eRaceState.Racing )
		{
			if ( other.CompareTag( "Finish" ) )
			{
				this.RaceState      = eRaceState.Finishing;
				this.FinishedPos	= FinishedCount++;
				this.FinishingDist	= ( Event.NumOpponents - FinishedCount ) * 6;
			}
			else if ( this.PlayerType == ePlayerType.Local && !TutorialManager.Get.IsRaceStepCompleted() )
			{
				if ( other.CompareTag( "TutorialTurnLeft" ) )
				{
					TutorialManager.Get.ShowRaceTurnLeft();
				}
				else if ( other.CompareTag( "TutorialTurnRight" ) )
				{
					TutorialManager.Get.ShowRaceTurnRight();
				}
				else if ( other.CompareTag( "TutorialUseBoost" ) && this.Boost == 1.0f )
				{
					TutorialManager.Get.ShowRaceUseBoost();
				}
			}
		}
	}
	
	private void OnCollisionEnter( Collision collision )
    {
	    // Collisions are forwarded only while a RaceController exists.
	    if ( RaceController.Exists )
        {
            RaceController.Get.OnCarCollisionEnter( this, collision );
        }
    }
	
	#endregion Events
	
	#region Helpers

	/// <summary>
	/// For a grounded wheel, each one takes BrakeScale times 0.25 off the velocity factor, so four
	/// wheels on BrakeScale 0.2 give 0.8. Rear wheels also set friction stiffness and particles.
	/// Airborne wheels change nothing and keep their last friction.
	/// </summary>
	private void UpdateWheelProperties( int wheel, float particleEmissionRate )
	{
		WheelCollider	collider	= this.Physics.WheelColliders[ wheel ];
		WheelHit		hit;
		bool			hasHit		= collider.GetGroundHit( out hit );
		if ( hasHit )
		{
			FloorMaterialOverride	floorOverride	= null;
			FloorMaterial			floorMaterial	= this.GlobalParams.GetFloorMaterial( hit.collider );

			int	numOverrides = this.FloorMaterialOverrides.Count;
			// Leaves floorOverride null when nothing matches and stops at the first match.
			for ( int i = 0; i < numOverrides; ++i )
			{
				floorOverride = this.FloorMaterialOverrides[ i ];
				if ( floorOverride.Type != floorMaterial.Type )
				{
					floorOverride = null;
				}
				else
				{
					break;
				}
			}
            
            this.FloorMaterialVelocityScale -= floorMaterial.BrakeScale * 0.25f;

			// Both back wheels contribute to floor material effects
			if ( wheel == CarWheel.RearLeft || wheel == CarWheel.RearRight )
			{
				WheelFrictionCurve	friction	= collider.forwardFriction;
				friction.stiffness				= floorMaterial.ForwardFriction;
				collider.forwardFriction		= friction;

				WheelFrictionCurve	sideFriction		= collider.sidewaysFriction;
				sideFriction.stiffness					= floorOverride == null ? floorMaterial.SidewaysFriction : floorOverride.SidewaysFriction;
				collider.sidewaysFriction				= sideFriction;

				this.Visuals.UpdateParticleSystems( wheel, floorMaterial.Type, particleEmissionRate );
			}
			
			if ( floorMaterial.Type == eFloorMaterial.Reset )
			{
				++this.FloorMaterialResetCount;
			}
		}
	}
	
	/// <summary>
	/// Boost can start only when full; the first use during an unfinished tutorial race is reported
	/// to the tutorial.
	/// </summary>
	public void OnBoostClick()
    {
        if ( this.PlayerType == ePlayerType.Local && this.RaceState == eRaceState.Racing && this.Boost == 1.0f )
        {
            this.Boosting = true;

            if ( !TutorialManager.Get.IsRaceStepCompleted() && !TutorialManager.Get.IsRaceBoostStepCompleted() )
            {
                TutorialManager.Get.RaceBoostUsed();
            }
        }
    }

	#endregion Helpers

	#region DebugPanelRenders

	/// <summary>
	/// One row per car: each LOD button is disabled while that LOD is showing, the OFF button is
	/// disabled while hidden, and choosing a LOD also makes the car visible.
	/// </summary>
	[DebugPanelRender( "Geometry LODs" )]
	private static void DebugPanelLods()
	{
		int count = CarController.Instances.Count;
		GUILayout.Label( "{0} in the scene:".Args( count.Item( "car" ) ) );
		foreach ( CarController car in CarController.Instances )
		{
			using ( new GuiHorizontal() )
			{
				CarVisuals	visuals	= car.Visuals;
				bool		visible	= visuals.Visible();

				for ( int i = 0; i < 3; ++i )
				{
					using ( new GuiEnable( i != visuals.Lod || !visible ) )
					{
						if ( GUILayout.Button( "LOD{0}".Args( i ) ) )
						{
							visuals.SetVisible( true );
							visuals.SetLod( i );
						}
					}
				}
				
				using ( new GuiEnable( visible ) )
				{
					if ( GUILayout.Button( "OFF" ) )
					{
						visuals.SetVisible( false );
					}
				}

				GUILayout.Label( car.name, GUILayout.Width( 400 ) );
			}
		}
	}

	/// <summary>
	/// One row per car with buttons that call the body and wheel shader kill methods on its
	/// visuals.
	/// </summary>
	[DebugPanelRender( "Kill Shaders" )]
	private static void DebugPanelShaders()
	{
		int count = CarController.Instances.Count;
		GUILayout.Label( "{0} in the scene:".Args( count.Item( "car" ) ) );
		foreach ( CarController car in CarController.Instances )
		{
			using ( new GuiHorizontal() )
			{
				CarVisuals	visuals = car.Visuals;
				
				if ( GUILayout.Button( "Body" ) )
				{
					visuals.KillBodyShaders();
				}
				
				if ( GUILayout.Button( "Wheels" ) )
				{
					visuals.KillWheelShaders();
				}
				
				GUILayout.Label( car.name, GUILayout.Width( 400 ) );
			}
		}
	}

	#endregion DebugPanelRenders

    #region Gizmos

    /// <summary>
    /// While waiting to restart, it draws the same box that ResetCarPosition tests for overlaps, at
    /// the restart pose.
    /// </summary>
    private void OnDrawGizmos()
    {
        if ( this.GlobalParams != null && this.RaceState == eRaceState.RestartingPosition )
        {
            Gizmos.color                = Color.blue;
			UnityEngine.Matrix4x4	mat	= UnityEngine.Matrix4x4.TRS( this.CarRestartPos, this.CarRestartRot, new UnityEngine.Vector3( 1.0f, 1.0f, 1.0f ) );
			Gizmos.matrix               = mat;
            Gizmos.DrawWireCube( this.GlobalParams.CarCollisionOffset, this.GlobalParams.CarCollisionSize );
        }
    }
    #endregion Gizmos

}
