/*
 * Drives the visible side of a car: it finds the body and wheel materials under
 * VisualBodyTransform and WheelMeshes, clones them per car so edits stay local, and then writes
 * paint, decal, lighting, reflection-cubemap, wheel-blur and lamp values into those clones. Awake
 * runs InitShaderProperties, FindOriginalMaterials, DuplicateMaterials and InitMaterialProperties
 * in that order, because each later step reads the property IDs, renderer lists or cloned
 * materials that the earlier ones fill in. ApplyVariant switches the mesh pieces of the chosen
 * LOD, re-collects the active meshes and materials, and pushes a CarVariant's colours into the
 * clones. Per-frame callers feed wheel poses, lighting, lamp state and body motion through
 * UpdateVisualWheels, UpdateLighting, UpdateLights and UpdateBodyRoll. Every material swap made
 * while cloning is recorded, so UnDuplicateMaterials can put the shared originals back.
 */
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class CarVisuals : MonoBehaviour
{
    private const int OpaqueWheelRenderQueue = 2030; // Should match WheelOpaque.shader
    private const int AlphaWheelRenderQueue = (int)RenderQueue.Transparent; // 3000; // Should match WheelAlpha.shader
    /// <summary>
    /// RenderQueue.Transparent is 3000, so badges land in queue 3001, one after
    /// AlphaWheelRenderQueue; DuplicateBodyMaterial assigns it to any body material whose name
    /// contains badge.
    /// </summary>
    private const int BadgeRenderQueue = AlphaWheelRenderQueue + 1; // Rendered after wheel spokes so they can add light bloom

    public Transform VisualBodyTransform;
    public Transform[] ExhaustPoints;
    public Transform[] BrakeLightPoints;
    public string PaintLibraryGroup = "Default";
    /// <summary>
    /// UpdateVisualWheels divides each axle's speed in mph by this to get a 0..1 blur amount; at
    /// the default 30, an axle at 15 mph gets 0.5, and anything at or above 30 mph is fully
    /// blurred.
    /// </summary>
    public float MaxWheelBlurSpeed = 30.0f;
    /// <summary>
    /// Opacity cap for the blurred spoke meshes: at full blur they draw at 0.75 rather than 1.
    /// Because this is below 1, UpdateWheelBlur never switches their blend state; they stay in the
    /// alpha setup from DuplicateWheelMaterial.
    /// </summary>
    public float MaxWheelBlurOpacity = 0.75f;

    /// <summary>
    /// Indexed by the CarWheel constants (FrontLeft, FrontRight, RearLeft, RearRight). The
    /// per-wheel renderer lists use the same index, so the order must match the colliders passed to
    /// UpdateVisualWheels.
    /// </summary>
    public GameObject[] WheelMeshes = new GameObject[CarWheel.Count];
    /// <summary>
    /// InitMaterialProperties packs the four AO values into one vector (x depth scale, y depth
    /// offset, z height scale, w height offset) and sets it once on the wheel and tyre materials.
    /// Changing them later has no effect until InitMaterialProperties runs again.
    /// </summary>
    public float WheelAODepthScale = 0.5f;
    public float WheelAODepthOffset = 0.5f;
    public float WheelAOHeightScale = 0.5f;
    public float WheelAOHeightOffset = 0.5f;
    public float WheelDriftEmissionMultiplier = 250.0f;
    public float WheelDriftEmissionStartSlip = 0.1f;
    public float WheelDriftEmissionEndSlip = 0.3f;
    public float WheelDriftEmissionMaxDist = 80.0f;
    /// <summary>
    /// Tail-lamp level relative to the brake level: UpdateLights writes MainLightTimer times this
    /// into the brake light's emissive mask and the brake glow alpha, so at 0.5 the tail lamps
    /// reach half the brake intensity.
    /// </summary>
    public float RearLightBrightness = 0.5f;

    public float BodyPitchAccelForce = -1.0f; // Pitch forward/frontwards on acceleration, pitch back/rearwards on decceleration
    /// <summary>
    /// UpdateBodyRoll multiplies the acceleration in m/s² by BodyPitchAccelForce and clamps the
    /// result to -BodyPitchAccelMax..BodyPitchDecelMax degrees. For example, gaining 5 m/s² with
    /// the defaults gives -5, which is clamped to -3.
    /// </summary>
    public float BodyPitchAccelMax = 3.0f;
    public float BodyPitchDecelMax = 3.0f;
    public float BodyPitchHeightScale = 0.01f; // Raise the car up when pitching, because pitching rotates around the centre of the car not at the suspension points
    /// <summary>
    /// Damping factors in 0..1, tuned at 60 fps. GetTimeAdjustedFilterDamping rescales them to the
    /// actual frame time. Values closer to 1 give slower, smoother body motion.
    /// </summary>
    public float BodyPitchForceSmoothing = 0.95f;
    /// <summary>
    /// Pitch strength ramps up linearly from 0 mph to this speed, so a car crawling from rest
    /// pitches only a little.
    /// </summary>
    public float BodyPitchMaxForceSpeed = 10.0f;
    public float BodyPitchMaxSpeed = 40.0f; // The body pitching force is reduced from BodyPitchMaxForceSpeed until 0 at this speed
    public float BodyRollForce = -0.05f; // Body rolls left/rightwards on high speed left/right turns
    public float BodyRollMax = 10.0f;
    public float BodyRollHeightScale = 0.005f; // Raise the car up when rolling, because rolling rotates around the centre of the car not at the suspension points
    public float BodyRollForceSmoothing = 0.9f;

    public int NumWheelsOnGround { get; private set; }
    /// <summary>
    /// Added along the car's up axis to every wheel position in UpdateVisualWheels and to the body
    /// height in ApplyBodyRollTransform, so the wheels and the body move together.
    /// </summary>
    public float WheelRadiusOffset { get; set; }

    /// <summary>
    /// Union of the local bounds of the active body meshes, rebuilt by
    /// FindActiveMeshesAndMaterials. Each mesh's bounds are merged without its child transform. The
    /// union always contains the origin, because it starts as a zero box there.
    /// </summary>
    public Bounds LocalBodyBounds { get; private set; }

    /// <summary>
    /// True between DuplicateMaterials and UnDuplicateMaterials. UpdateLighting,
    /// InitMaterialProperties and the wheel blur use it to decide whether to write the per-car
    /// clones or the shared originals.
    /// </summary>
    public bool MaterialsDuplicated { get; private set; }

    public int Lod { get; private set; }

    public float FrontWheelCamber { get; set; }
    public float RearWheelCamber { get; set; }

    /// <summary>
    /// One LOD's set of swappable body pieces. Parent is toggled so that only the chosen LOD shows.
    /// Generics is re-layered as one group. Each list holds alternative objects, and
    /// ApplyMeshVariant leaves active only the one whose name the variant gives.
    /// </summary>
    [System.Serializable]
    public class LodMeshVariants
    {
        public GameObject Parent;
        public GameObject Generics;
        public List<GameObject> Bases;
        public List<GameObject> Badges;
        public List<GameObject> Doors;
        public List<GameObject> WingMirrors;
        public List<GameObject> Skirts;
        public List<GameObject> Boots;
        public List<GameObject> Bonnets;
        public List<GameObject> Roofs;
        public List<GameObject> Spoilers;
        public List<GameObject> FrontBumpers;
        public List<GameObject> RearBumpers;
        public List<GameObject> FrontWings;
        public List<GameObject> RearWings;

        /// <summary>
        /// Applies the layer through SetAllLayers to Generics and to every part list; null lists
        /// and null entries are skipped.
        /// </summary>
        public void SetLayer(int layer)
        {
            if (Generics != null)
                Generics.SetAllLayers(layer);

            SetLayer(Bases, layer);
            SetLayer(Badges, layer);
            SetLayer(Doors, layer);
            SetLayer(WingMirrors, layer);
            SetLayer(Skirts, layer);
            SetLayer(Boots, layer);
            SetLayer(Bonnets, layer);
            SetLayer(Roofs, layer);
            SetLayer(Spoilers, layer);
            SetLayer(FrontBumpers, layer);
            SetLayer(RearBumpers, layer);
            SetLayer(FrontWings, layer);
            SetLayer(RearWings, layer);
        }

        private void SetLayer(List<GameObject> meshObjects, int layer)
        {
            if (meshObjects != null)
            {
                for (int i = meshObjects.Count, j = 0; j < i; ++j)
                {
                    if (meshObjects[j] != null)
                        meshObjects[j].SetAllLayers(layer);
                }
            }
        }
    }

    /// <summary>
    /// Number of LOD slots. It bounds the per-LOD material loop in FindWheelLods and matches the
    /// three entries of WheelLodInfo.LodMeshInfos.
    /// </summary>
    public const int LodCount = 3;
    public LodMeshVariants Lod0MeshVariants;
    public LodMeshVariants Lod1MeshVariants;
    public LodMeshVariants Lod2MeshVariants;

    /// <summary>
    /// One recorded material swap: the renderer, the slot index, and the material that was in that
    /// slot before the clone went in. ReplaceMaterial pushes one record per replaced slot, and
    /// UnDuplicateMaterials pops them to restore the originals.
    /// </summary>
    private struct DuplicateMaterialUndo
    {
        public MeshRenderer Renderer;
        public int Index;
        public Material Material;

        public DuplicateMaterialUndo(MeshRenderer renderer, int index, Material mat)
        {
            Renderer = renderer;
            Index = index;
            Material = mat;
        }
    }

    /// <summary>
    /// Describes one wheel child mesh filter: the mesh for each of the three LODs, plus the
    /// reordered material array for multi-submesh meshes. It also records which LOD the filter held
    /// when first scanned, so ResetWheelLods can put it back.
    /// </summary>
    private struct WheelLodInfo
    {
        public struct MeshInfo
        {
            public Mesh Mesh;
            public Material[] Materials;
        }

        public int OriginalLodIndex;
        public MeshFilter MeshFilter;
        public MeshInfo[] LodMeshInfos;
    }

    /// <summary>
    /// Built lazily by FindWheelLods on the first SetWheelLods call and cleared by ResetWheelLods;
    /// null means the wheels have not been scanned yet.
    /// </summary>
    private List<WheelLodInfo> WheelLodInfos;

    /// <summary>
    /// The meshes, and the Car Paint and Car Detail materials, currently on active body children.
    /// FindActiveMeshesAndMaterials refreshes them after each mesh variant change, and
    /// UpdateLighting and ApplyVariant iterate over them.
    /// </summary>
    private List<Mesh> ActiveBodyMeshes;
    private List<Material> ActiveBodyPaintMaterials = new List<Material>();
    private List<Material> ActiveBodyDetailMaterials = new List<Material>();
    /// <summary>
    /// Parallel lists with one entry per wheel, in CarWheel order, filled by FindOriginalMaterials.
    /// An entry is null where a wheel lacks that part, and the code reading these lists skips
    /// nulls.
    /// </summary>
    private List<MeshRenderer> WheelMeshRenderers;
    private List<MeshRenderer> WheelSpokeMeshRenderers;
    private List<MeshRenderer> WheelSpokeBlurredMeshRenderers;
    private List<MeshRenderer> BrakeCaliperMeshRenderers;
    /// <summary>
    /// One property block per axle and per spoke mesh type, so UpdateWheelBlur can set spoke
    /// opacity per renderer without editing the material. Front and rear get separate blocks
    /// because their blur amounts differ.
    /// </summary>
    private MaterialPropertyBlock FrontWheelSpokesMaterialProperties;
    private MaterialPropertyBlock RearWheelSpokesMaterialProperties;
    private MaterialPropertyBlock FrontWheelSpokesBlurredMaterialProperties;
    private MaterialPropertyBlock RearWheelSpokesBlurredMaterialProperties;
    /// <summary>
    /// Scratch array reused by UpdateLighting to hold the three spline lights, reordered so the
    /// specular lights come first.
    /// </summary>
    private InterpolatedSplineLight[] SplineLights = new InterpolatedSplineLight[3];
    /// <summary>
    /// Holds the exhaust trails first, then the brake-light trails, in the order of ExhaustPoints
    /// and BrakeLightPoints; null until InitTrails gets both prefabs.
    /// </summary>
    private List<TrailRenderer> TrailRenderers;

    /// <summary>
    /// Set at the end of FindOriginalMaterials, so DuplicateMaterials only scans the hierarchy when
    /// no scan has happened yet.
    /// </summary>
    private bool FoundOriginalMaterials;

    /// <summary>
    /// Shared materials found in the prefab before cloning. They tell DuplicateMaterials which
    /// slots to replace, and UpdateLighting and InitMaterialProperties write to them when no clones
    /// exist.
    /// </summary>
    private Material OriginalPaintMaterial;
    private Material OriginalWheelMaterial;
    private Material OriginalTyreMaterial;
    private Material OriginalBrakeCaliperMaterial;
    /// <summary>
    /// Starts as the distinct Car Detail materials found under the body; DuplicateMaterials then
    /// overwrites each entry in place with its clone.
    /// </summary>
    private List<Material> BodyDetailMaterials;
    private Material OriginalBrakeLightGlowMaterial;
    private Material OriginalHeadLightGlowMaterial;

    /// <summary>
    /// Per-car clones. DefaultPaintMaterial replaces the original paint on every body renderer at
    /// once. The per-region paint copies are placed on renderers later, by ApplyMeshVariant, and
    /// only when the variant overrides that region.
    /// </summary>
    private Material DefaultPaintMaterial;
    private Material DoorPaintMaterial;
    private Material WingMirrorPaintMaterial;
    private Material SkirtPaintMaterial;
    private Material BootPaintMaterial;
    private Material BonnetPaintMaterial;
    private Material RoofPaintMaterial;
    private Material SpoilerPaintMaterial;
    private Material FrontBumperPaintMaterial;
    private Material RearBumperPaintMaterial;
    private Material FrontWingPaintMaterial;
    private Material RearWingPaintMaterial;
    private Material FrontWheelMaterial;
    private Material RearWheelMaterial;
    private Material FrontTyreMaterial;
    private Material RearTyreMaterial;
    private Material FrontWheelSpokesMaterial;
    private Material RearWheelSpokesMaterial;
    private Material FrontWheelSpokesBlurredMaterial;
    private Material RearWheelSpokesBlurredMaterial;
    private Material BrakeCaliperMaterial;
    private Material BrakeLightMaterial;
    private Material BrakeLightGlowMaterial;
    private Material HeadLightMaterial;
    private Material HeadLightGlowMaterial;
    /// <summary>
    /// Brake-side glow renderers whose LightGlow is flagged BrakeLightOnly; UpdateLights enables
    /// them only while the brake level is above zero.
    /// </summary>
    private List<MeshRenderer> BrakeLightOnlyGlows;
    private Stack<DuplicateMaterialUndo> DuplicateMaterialsUndoList;

    /// <summary>
    /// The last variant passed to ApplyVariant; SetLod re-applies it when the LOD changes.
    /// </summary>
    private CarVariant Variant;
    /// <summary>
    /// Set through SetPhysics. ApplyVariant uses it to push the wheel offsets and to read back the
    /// colliders, so SetPhysics must be called before ApplyVariant.
    /// </summary>
    private CarPhysics Physics;
    /// <summary>
    /// Decal albedo chosen by the public ApplyVariant. ApplyDecalProperties binds this field to
    /// _Decals for every material it touches.
    /// </summary>
    private Texture2D DecalTexture;
    private Color BrakeLightColor;
    /// <summary>
    /// The alpha of these glow colours, read from the original materials, is the fully-on value;
    /// UpdateLights scales it by the lamp levels on each call.
    /// </summary>
    private Color BrakeLightGlowColor;
    private Color HeadLightColor;
    private Color HeadLightGlowColor;
    /// <summary>
    /// The last requested trail state; SetTrailsEnabled starts fades only when a request differs
    /// from it.
    /// </summary>
    private bool LightTrailsEnabled;

    private float TimeSinceThrottle;

    /// <summary>
    /// Classifies a Car Detail material by which of its shader keywords is enabled;
    /// GetDetailShaderType applies the order of precedence.
    /// </summary>
    public enum eShaderType
    {
        DEFAULT,
        TYRE,
        WHEEL,
        BADGE,
        LIGHT,
        LIGHT_GLASS,
        WINDOW,
        CARBON_FIBRE,
        BRAKE_CALIPER
    }

    /// <summary>
    /// The decal shader variants. ApplyDecalProperties and ApplyBrakeCaliperProperties enable at
    /// most one of them and disable the rest.
    /// </summary>
    public static readonly string[] DecalKeywords = { "DECALS_SIMPLE", "DECALS_QUAD_TINT" };

    /// <summary>
    /// Shader property IDs cached by InitShaderProperties. They stay zero until it runs, so it must
    /// come before any material write.
    /// </summary>
    private int LightAmbientColorPropertyID;
    private int LightDirsPropertyID;
    private int LightColorsPropertyID;
    private int EmissiveMasksPropertyID;
    private int ColorPropertyID;
    private int AOHorizPlanePropertyID;
    private int AOVertPlanePropertyID;
    private int AOPlaneScaleAndOffsetsPropertyID;
    private int WheelBlurPropertyID;
    private int WheelSpokesOpacityPropertyID;
    private int WheelSourceColourBlendPropertyID;
    private int WheelDestColourBlendPropertyID;
    private int WheelSourceAlphaBlendPropertyID;
    private int WheelDestAlphaBlendPropertyID;
    private int WheelZWritePropertyID;
    /// <summary>
    /// Low-pass filtered pitch and roll angles, in degrees, carried between UpdateBodyRoll calls.
    /// </summary>
    private float SmoothedPitchForce;
    private float SmoothedRollForce;
    /// <summary>
    /// Speed and heading from the previous UpdateBodyRoll call, used to form the per-frame
    /// acceleration and turn rate.
    /// </summary>
    private float LastCarSpeedMS;
    private float LastCarAng;
    /// <summary>
    /// Rest pose of the visual body, captured in Awake. ApplyBodyRollTransform rebuilds the
    /// rotation and position from it on every call, so pitch and roll never accumulate.
    /// </summary>
    private Quaternion VisualBodyDefaultRotation;
    private Vector3 VisualBodyDefaultPosition;
    /// <summary>
    /// Cubemap binding state cached between UpdateLighting calls. The Update* and SetCubemapsToNull
    /// flags are computed once per public UpdateLighting call and read by the per-material
    /// overload, so they only mean something during that call.
    /// </summary>
    private ReflectionCubemapPropertyIDs[] ReflectionCubemapPropertyIDs;
    private int ReflectionCubemapBlendID;
    private ActiveReflectionCubemaps LastActiveReflectionCubemaps;
    private bool SetCubemapsToNull;
    private bool UpdateCubemap1;
    private bool UpdateCubemap2;
    private bool UpdateCubemapBlend;
    private bool UpdateCubemapShaderKeywords;
    /// <summary>
    /// The light count used at the last keyword update; a different count sets
    /// UpdateLightingShaderKeywords.
    /// </summary>
    private int LastSpecLightCount;
    private bool UpdateLightingShaderKeywords;
    /// <summary>
    /// Lamp fade levels in 0..1, advanced by UpdateLights.
    /// </summary>
    private float BrakeLightTimer;
    private float MainLightTimer;

    /// <summary>
    /// Depth proxy meshes and objects; the wheel proxy mesh is shared by all four wheel proxies,
    /// and DestroyDepthProxies releases both kinds.
    /// </summary>
    private Mesh BodyDepthProxyMesh;
    private Mesh WheelDepthProxyMesh;
    private GameObject BodyDepthProxy;
    private GameObject[] WheelDepthProxies;

    /// <summary>
    /// True only when every wheel has a blurred spoke renderer with a material; otherwise
    /// UpdateVisualWheels skips all blur work.
    /// </summary>
    private bool WheelBlurEnabled;
    /// <summary>
    /// The last applied blur per axle, compared exactly, so blur state is rewritten only when the
    /// clamped value changes.
    /// </summary>
    private float LastFrontWheelBlurAmount;
    private float LastRearWheelBlurAmount;

    /// <summary>
    /// Wheel particle instances for the rear-left and rear-right wheels, eight slots each, indexed
    /// by floor material type.
    /// </summary>
    private ParticleSystem[] WheelParticlesLeft;
    private ParticleSystem[] WheelParticlesRight;

    private const Topic LogTopic = Topic.Cars;

    // Resources
    CarResources m_car_resources;

    /// <summary>
    /// The order matters. The property IDs must exist before FindOriginalMaterials builds the spoke
    /// property blocks and DuplicateMaterials sets the blend IDs. InitMaterialProperties reads
    /// MaterialsDuplicated to choose clones over originals.
    /// </summary>
    private void Awake()
    {
        InitShaderProperties();
        FindOriginalMaterials();
        DuplicateMaterials();
        InitMaterialProperties();
        // The visual body rests yawed 180 degrees relative to its parent, and
        // ApplyBodyRollTransform returns to this before adding pitch and roll.
        VisualBodyDefaultRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
        // Captured before any roll or pitch lift is applied, so it is the unraised rest position.
        VisualBodyDefaultPosition = VisualBodyTransform.localPosition;
    }

    /// <summary>
    /// Releases the proxy meshes and objects made by CreateDepthProxies; the materials are left as
    /// they are.
    /// </summary>
    private void OnDestroy()
    {
        DestroyDepthProxies();
    }

    /// <summary>
    /// LateUpdate runs after every Update of the frame, so the body proxy picks up any pose set
    /// during Update.
    /// </summary>
    private void LateUpdate()
    {
        UpdateDepthProxies();
    }

    public void InitShaderProperties()
    {
        LightAmbientColorPropertyID = Shader.PropertyToID("_LightAmbientColor");
        LightDirsPropertyID = Shader.PropertyToID("_LightDirs");
        LightColorsPropertyID = Shader.PropertyToID("_LightColors");
        EmissiveMasksPropertyID = Shader.PropertyToID("_EmissiveMasks");
        ColorPropertyID = Shader.PropertyToID("_Color");
        AOHorizPlanePropertyID = Shader.PropertyToID("_AOHorizPlane");
        AOVertPlanePropertyID = Shader.PropertyToID("_AOVertPlane");
        AOPlaneScaleAndOffsetsPropertyID = Shader.PropertyToID("_AOPlaneScaleAndOffsets");
        WheelBlurPropertyID = Shader.PropertyToID("_AlbedoBlurAmount");
        WheelSpokesOpacityPropertyID = Shader.PropertyToID("_WheelSpokesOpacity");
        WheelSourceColourBlendPropertyID = Shader.PropertyToID("_SrcColourBlend");
        WheelDestColourBlendPropertyID = Shader.PropertyToID("_DstColourBlend");
        WheelSourceAlphaBlendPropertyID = Shader.PropertyToID("_SrcAlphaBlend");
        WheelDestAlphaBlendPropertyID = Shader.PropertyToID("_DstAlphaBlend");
        WheelZWritePropertyID = Shader.PropertyToID("_ZWrite");
        // One ID set per cubemap slot. The constructor gets 1-based numbers: array slot 0 is built
        // with 1, and slot 1 with 2.
        ReflectionCubemapPropertyIDs = new ReflectionCubemapPropertyIDs[ActiveReflectionCubemaps.MaxCubemaps];
        for (int i = 0; i < ReflectionCubemapPropertyIDs.Length; ++i)
        {
            ReflectionCubemapPropertyIDs[i] = new ReflectionCubemapPropertyIDs(i + 1);
        }
        ReflectionCubemapBlendID = Shader.PropertyToID("_ReflectionCubemapBlend");
        LastActiveReflectionCubemaps = new ActiveReflectionCubemaps(-1);
        LastSpecLightCount = -1; // This will ensure lighting shader keywords are updated on first pass
    }

    /// <summary>
    /// Rebuilds the active-body caches after the mesh variants change. GetComponentsInChildren
    /// without includeInactive returns only components on active objects, so hidden variants and
    /// inactive LOD parents drop out. Paint and detail materials go into sets first, so a material
    /// used by several pieces is stored, and later updated, once.
    /// </summary>
    public void FindActiveMeshesAndMaterials()
    {
        ActiveBodyMeshes = new List<Mesh>();
        // Starts as a zero-size box at the origin, so the result always includes the local origin
        // even when no mesh reaches it.
        Bounds weightedLocalBodyBounds = new Bounds(Vector3.zero, Vector3.zero);
        HashSet<Material> paintMats = new HashSet<Material>();
        HashSet<Material> detailMats = new HashSet<Material>();
        MeshFilter[] meshFilters = VisualBodyTransform.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in meshFilters)
        {
            if (meshFilter == null)
                continue;

            Mesh sharedMesh = meshFilter.sharedMesh;
            if (sharedMesh == null)
                continue;

            ActiveBodyMeshes.Add(sharedMesh);

            // Mesh bounds are in the mesh's own space, and they are merged as they are, without
            // the child's transform.
            weightedLocalBodyBounds.Encapsulate(sharedMesh.bounds);

            MeshRenderer renderer = meshFilter.GetComponent<MeshRenderer>();
            if (renderer == null)
                continue;
            Material[] mats = renderer.sharedMaterials;
            for (int i = mats.Length, j = 0; j < i; ++j)
            {
                Material mat = mats[j];
                if (mat == null)
                {
                    // A null slot is logged and skipped; the remaining slots on the renderer are
                    // still classified.
                    Error(renderer, "Null material at index {0} on mesh renderer {1}", j, renderer.Path().Quote());
                    continue;
                }

                Shader matShader = mat.shader;
                if (matShader == null)
                {
                    Error(mat, "Null shader on material {0}", mat.name.Quote());
                    continue;
                }

                string shaderName = matShader.name;
                // Classification is by substring of the shader name. Any shader without Car Paint
                // or Car Detail in its name, such as a glow, is ignored here.
                if (shaderName.Contains("Car Paint"))
                    paintMats.Add(mat);
                else if (shaderName.Contains("Car Detail"))
                    detailMats.Add(mat);
            }
        }
        // The lists are replaced outright, so materials from pieces that were just hidden stop
        // receiving lighting updates.
        ActiveBodyPaintMaterials = new List<Material>(paintMats);
        ActiveBodyDetailMaterials = new List<Material>(detailMats);
        LocalBodyBounds = weightedLocalBodyBounds;
    }

    /// <summary>
    /// Scans the prefab hierarchy, including inactive objects, for the shared materials to clone,
    /// and builds the per-wheel renderer lists. It must run before DuplicateMaterials, which
    /// indexes WheelMeshRenderers by wheel. Where several candidates match, the last one visited
    /// wins for the paint and glow materials.
    /// </summary>
    public void FindOriginalMaterials()
    {
        OriginalPaintMaterial = null;
        HashSet<Material> bodyDetailMaterials = new HashSet<Material>();
        BrakeLightOnlyGlows = new List<MeshRenderer>();
        // includeInactive is true, so hidden variant pieces still contribute detail materials and
        // glows.
        MeshRenderer[] renderers = VisualBodyTransform.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer renderer in renderers)
        {
            Material[] mats = renderer.sharedMaterials;
            foreach (Material mat in mats)
            {
                if (mat == null)
                    continue;

                Shader matShader = mat.shader;
                if (matShader == null)
                {
                    Warn("Null shader on material {0}", mat.name.Quote());
                    continue;
                }

                string shaderName = matShader.name;
                if (shaderName.Contains("Car Paint"))
                {
                    // We can't rely on it being the first element in the sharedMaterials array, it's not on the standard Black subaru for example
                    if (renderer.gameObject.activeInHierarchy)
                    {
                        // Only renderers active in the hierarchy count for paint, and a later
                        // active match replaces an earlier one.
                        OriginalPaintMaterial = mat;
                    }
                }
                else if (shaderName.Contains("Car Detail"))
                {
                    bodyDetailMaterials.Add(mat);
                }
                else if (renderer.gameObject.GetComponent<LightGlow>() != null)
                {
                    // Glow renderers are split by local z: positive z is taken as the brake-light
                    // side, and everything else, including zero, as the head light.
                    if (renderer.transform.localPosition.z > 0.0f) // Brake light
                    {
                        OriginalBrakeLightGlowMaterial = renderer.sharedMaterial;
                        LightGlow lightGlow = renderer.gameObject.GetComponent<LightGlow>();
                        if (lightGlow.BrakeLightOnly)
                            BrakeLightOnlyGlows.Add(renderer);
                    }
                    else // Head light
                    {
                        OriginalHeadLightGlowMaterial = renderer.sharedMaterial;
                    }
                }
            }
        }

        // A missing paint material is logged but not fatal. The paint clones then stay null, and
        // ApplyPaintProperties skips them while ApplyMeshVariant logs them.
        if (OriginalPaintMaterial == null)
        {
            Error(this, "Failed to find original paint material");
        }

        // Turned into a list so DuplicateMaterials can replace entries by index.
        BodyDetailMaterials = new List<Material>(bodyDetailMaterials);

        WheelMeshRenderers = new List<MeshRenderer>();
        WheelSpokeMeshRenderers = new List<MeshRenderer>();
        WheelSpokeBlurredMeshRenderers = new List<MeshRenderer>();
        BrakeCaliperMeshRenderers = new List<MeshRenderer>();
        // Each block starts with spoke opacity 1, so spokes draw fully opaque until the first blur
        // update.
        FrontWheelSpokesMaterialProperties = CreateWheelSpokesMaterialProperties();
        FrontWheelSpokesBlurredMaterialProperties = CreateWheelSpokesMaterialProperties();
        RearWheelSpokesMaterialProperties = CreateWheelSpokesMaterialProperties();
        RearWheelSpokesBlurredMaterialProperties = CreateWheelSpokesMaterialProperties();
        // Exactly one entry per WheelMeshes slot is appended to each list below, even when the
        // wheel or part is missing, so the list index always equals the wheel index.
        for (int i = 0; i < WheelMeshes.Length; ++i)
        {
            MeshRenderer meshRenderer = null;
            MeshRenderer spokeMeshRenderer = null;
            MeshRenderer spokeBlurredMeshRenderer = null;
            MeshRenderer brakeCaliperMeshRenderer = null;
            GameObject wheelMesh = WheelMeshes[i];
            if (wheelMesh != null)
            {
                meshRenderer = wheelMesh.GetComponent<MeshRenderer>();
                if (meshRenderer != null)
                {
                    // Wheel and tyre materials are searched on each wheel renderer while either
                    // one is still missing. A slot whose name contains wheel is tested before
                    // tyre, and later matches overwrite earlier ones.
                    if (OriginalWheelMaterial == null || OriginalTyreMaterial == null)
                    {
                        Material[] wheelMats = meshRenderer.sharedMaterials;
                        foreach (Material wheelMat in wheelMats)
                        {
                            if (wheelMat != null)
                            {
                                string wheelMatName = wheelMat.name.ToLower();
                                if (wheelMatName.Contains("wheel"))
                                    OriginalWheelMaterial = wheelMat;
                                else if (wheelMatName.Contains("tyre"))
                                    OriginalTyreMaterial = wheelMat;
                            }
                        }
                    }
                }

                // Only direct children are inspected, classified by lowercased object name. blur
                // is tested before spoke, so a child named like spokes_blur is taken as the
                // blurred mesh; for each kind, the last matching child wins.
                for (int childIdx = 0; childIdx < wheelMesh.transform.childCount; ++childIdx)
                {
                    Transform meshTransform = wheelMesh.transform.GetChild(childIdx);
                    MeshFilter meshFilter = meshTransform.GetComponent<MeshFilter>();
                    MeshRenderer meshMeshRenderer = meshTransform.GetComponent<MeshRenderer>();
                    if (meshFilter != null && meshMeshRenderer != null)
                    {
                        string meshName = meshTransform.name.ToLower();
                        if (meshName.Contains("blur"))
                            spokeBlurredMeshRenderer = meshMeshRenderer;
                        else if (meshName.Contains("spoke"))
                            spokeMeshRenderer = meshMeshRenderer;
                        else if (meshName.Contains("caliper"))
                            brakeCaliperMeshRenderer = meshMeshRenderer;
                    }
                }

                // Fallback when the wheel renderer has no material named wheel: the spoke mesh's
                // first material is used instead.
                if (OriginalWheelMaterial == null && spokeMeshRenderer != null)
                {
                    OriginalWheelMaterial = spokeMeshRenderer.sharedMaterial;
                }

                if (OriginalBrakeCaliperMaterial == null && brakeCaliperMeshRenderer != null)
                {
                    Material[] caliperMats = brakeCaliperMeshRenderer.sharedMaterials;
                    foreach (Material caliperMat in caliperMats)
                    {
                        // The caliper source material must have caliper in its name; other slots
                        // on the caliper mesh are left alone.
                        if (caliperMat != null && caliperMat.name.ToLower().Contains("caliper"))
                            OriginalBrakeCaliperMaterial = caliperMat;
                    }
                }
            }

            WheelMeshRenderers.Add(meshRenderer);
            WheelSpokeMeshRenderers.Add(spokeMeshRenderer);
            WheelSpokeBlurredMeshRenderers.Add(spokeBlurredMeshRenderer);
            BrakeCaliperMeshRenderers.Add(brakeCaliperMeshRenderer);

            // In play mode, each wheel starts unblurred: sharp spokes shown and blurred spokes
            // hidden. Edit mode leaves the prefab's enabled flags untouched.
            if (Application.isPlaying)
            {
                if (spokeMeshRenderer != null)
                    spokeMeshRenderer.enabled = true;
                if (spokeBlurredMeshRenderer != null)
                    spokeBlurredMeshRenderer.enabled = false;
            }
        }

        if (OriginalWheelMaterial == null)
        {
            Error(this, "Failed to find original wheel material");
        }

        // Set even when some materials were not found, so DuplicateMaterials does not scan again.
        FoundOriginalMaterials = true;
    }

    private MaterialPropertyBlock CreateWheelSpokesMaterialProperties()
    {
        MaterialPropertyBlock materialProperties = new MaterialPropertyBlock();
        materialProperties.SetFloat(WheelSpokesOpacityPropertyID, 1.0f);
        return materialProperties;
    }

    /// <summary>
    /// Clones every original found by FindOriginalMaterials and swaps the clones into the renderers
    /// that used the originals, recording each swap for UnDuplicateMaterials. A repeated call
    /// clears the earlier undo records first.
    /// </summary>
    public void DuplicateMaterials()
    {
        if (!FoundOriginalMaterials)
            FindOriginalMaterials();

        if (DuplicateMaterialsUndoList == null)
            DuplicateMaterialsUndoList = new Stack<DuplicateMaterialUndo>();
        else
            DuplicateMaterialsUndoList.Clear();

        if (OriginalPaintMaterial != null)
        {
            // Only the default paint clone is swapped into renderers here. The region clones are
            // plain copies, which ApplyMeshVariant places on a piece only when the variant
            // overrides that region.
            DefaultPaintMaterial = DuplicateBodyMaterial(OriginalPaintMaterial);
            DoorPaintMaterial = Instantiate(OriginalPaintMaterial);
            WingMirrorPaintMaterial = Instantiate(OriginalPaintMaterial);
            SkirtPaintMaterial = Instantiate(OriginalPaintMaterial);
            BootPaintMaterial = Instantiate(OriginalPaintMaterial);
            BonnetPaintMaterial = Instantiate(OriginalPaintMaterial);
            RoofPaintMaterial = Instantiate(OriginalPaintMaterial);
            SpoilerPaintMaterial = Instantiate(OriginalPaintMaterial);
            FrontBumperPaintMaterial = Instantiate(OriginalPaintMaterial);
            RearBumperPaintMaterial = Instantiate(OriginalPaintMaterial);
            FrontWingPaintMaterial = Instantiate(OriginalPaintMaterial);
            RearWingPaintMaterial = Instantiate(OriginalPaintMaterial);
        }

        if (BodyDetailMaterials != null)
        {
            // Each detail clone replaces its original on all body renderers, and the list entry
            // becomes the clone, so later code works only on clones.
            for (int i = 0; i < BodyDetailMaterials.Count; ++i)
            {
                BodyDetailMaterials[i] = DuplicateBodyMaterial(BodyDetailMaterials[i]);
            }
        }

        if (OriginalWheelMaterial != null)
        {
            // The one original wheel material yields six clones: front and rear for the hub mesh,
            // the sharp spokes and the blurred spokes. Each call replaces the original only on its
            // own left/right renderer pair, so the two axles can be tinted and blurred separately.
            // The blurred spoke clones start in alpha blending.
            FrontWheelMaterial = DuplicateWheelMaterial(OriginalWheelMaterial, WheelMeshRenderers[CarWheel.FrontLeft], WheelMeshRenderers[CarWheel.FrontRight], false);
            RearWheelMaterial = DuplicateWheelMaterial(OriginalWheelMaterial, WheelMeshRenderers[CarWheel.RearLeft], WheelMeshRenderers[CarWheel.RearRight], false);
            FrontWheelSpokesMaterial = DuplicateWheelMaterial(OriginalWheelMaterial, WheelSpokeMeshRenderers[CarWheel.FrontLeft], WheelSpokeMeshRenderers[CarWheel.FrontRight], false);
            RearWheelSpokesMaterial = DuplicateWheelMaterial(OriginalWheelMaterial, WheelSpokeMeshRenderers[CarWheel.RearLeft], WheelSpokeMeshRenderers[CarWheel.RearRight], false);
            FrontWheelSpokesBlurredMaterial = DuplicateWheelMaterial(OriginalWheelMaterial, WheelSpokeBlurredMeshRenderers[CarWheel.FrontLeft], WheelSpokeBlurredMeshRenderers[CarWheel.FrontRight], true);
            RearWheelSpokesBlurredMaterial = DuplicateWheelMaterial(OriginalWheelMaterial, WheelSpokeBlurredMeshRenderers[CarWheel.RearLeft], WheelSpokeBlurredMeshRenderers[CarWheel.RearRight], true);
        }

        if (OriginalTyreMaterial != null)
        {
            // Tyre clones are swapped onto the same wheel renderers as the hub clones, since one
            // wheel renderer can carry both materials.
            FrontTyreMaterial = DuplicateWheelMaterial(OriginalTyreMaterial, WheelMeshRenderers[CarWheel.FrontLeft], WheelMeshRenderers[CarWheel.FrontRight], false);
            RearTyreMaterial = DuplicateWheelMaterial(OriginalTyreMaterial, WheelMeshRenderers[CarWheel.RearLeft], WheelMeshRenderers[CarWheel.RearRight], false);

            // If there's no blurred texture defined, still set it to the regular texture to avoid pink material
            if (OriginalTyreMaterial.GetTexture("_AlbedoBlurred") == null)
            {
                Texture tex = OriginalTyreMaterial.GetTexture("_Albedo");
                FrontTyreMaterial.SetTexture("_AlbedoBlurred", tex);
                RearTyreMaterial.SetTexture("_AlbedoBlurred", tex);
            }
        }

        if (OriginalBrakeCaliperMaterial != null)
        {
            // A single caliper clone is shared by all four calipers.
            BrakeCaliperMaterial = Instantiate(OriginalBrakeCaliperMaterial);
            for (int i = 0; i < CarWheel.Count; ++i)
            {
                ReplaceMaterial(BrakeCaliperMeshRenderers[i], OriginalBrakeCaliperMaterial, BrakeCaliperMaterial);
            }
        }

        if (BodyDetailMaterials != null)
        {
            // Among the detail clones, a LIGHT-type material with head in its name becomes the
            // head light material, and any other LIGHT material becomes the brake light; if
            // several match, the last one wins.
            foreach (Material mat in BodyDetailMaterials)
            {
                switch (GetDetailShaderType(mat))
                {
                    case eShaderType.LIGHT:
                        if (mat.name.ToLower().Contains("head"))
                            HeadLightMaterial = mat;
                        else
                            BrakeLightMaterial = mat;
                        break;
                }
            }
        }

        if (OriginalBrakeLightGlowMaterial != null)
        {
            // The glow clone replaces the original on the body renderers, and the original _Color
            // is kept as the fully-on colour that UpdateLights scales.
            BrakeLightGlowMaterial = DuplicateBodyMaterial(OriginalBrakeLightGlowMaterial);
            BrakeLightGlowColor = OriginalBrakeLightGlowMaterial.GetColor(ColorPropertyID);
        }

        if (OriginalHeadLightGlowMaterial != null)
        {
            HeadLightGlowMaterial = DuplicateBodyMaterial(OriginalHeadLightGlowMaterial);
            HeadLightGlowColor = OriginalHeadLightGlowMaterial.GetColor(ColorPropertyID);
        }

        // Set even if some originals were missing, so later code still null-checks each clone.
        MaterialsDuplicated = true;
    }

    /// <summary>
    /// Pops the recorded swaps in reverse order, so a slot swapped more than once ends with the
    /// material it had before the first swap. The clones are not destroyed, and the clone fields
    /// still refer to them.
    /// </summary>
    public void UnDuplicateMaterials()
    {
        if (MaterialsDuplicated && DuplicateMaterialsUndoList != null)
        {
            while (DuplicateMaterialsUndoList.Count > 0)
            {
                DuplicateMaterialUndo undo = DuplicateMaterialsUndoList.Pop();
                // sharedMaterials returns a copy of the array, so the edited array has to be
                // assigned back for the change to take effect.
                Material[] mats = undo.Renderer.sharedMaterials;
                mats[undo.Index] = undo.Material;
                undo.Renderer.sharedMaterials = mats;
            }
            DuplicateMaterialsUndoList.Clear();
            MaterialsDuplicated = false;
        }
    }

    /// <summary>
    /// Returns the contact point under a wheel. When grounded, that is the ground hit point;
    /// otherwise it is the point at full suspension drop plus one radius, straight down the
    /// collider's up axis.
    /// </summary>
    public Vector3 GetFloorPos(WheelCollider collider)
    {
        WheelHit wheelHit;
        bool grounded = collider.GetGroundHit(out wheelHit);
        if (grounded)
        {
            return wheelHit.point;
        }
        else
        {
            // For example, suspensionDistance 0.2 and radius 0.35 place the point 0.55 units below
            // the collider's origin.
            return collider.transform.position - (collider.transform.up * (collider.suspensionDistance + collider.radius));
        }
    }

    /// <summary>
    /// Places each wheel mesh at its collider pose, turns the calipers without the wheel's spin,
    /// and updates spoke and tyre blur per axle. The colliders must be in CarWheel order, with at
    /// least CarWheel.Count entries.
    /// </summary>
    public void UpdateVisualWheels(WheelCollider[] colliders, float visualSteerAngle, float frontWheelSpeedMPH, float rearWheelSpeedMPH)
    {
        for (int i = 0; i < CarWheel.Count; ++i)
        {
            Quaternion quat;
            Vector3 position;
            colliders[i].GetWorldPose(out position, out quat);

            // Raises every wheel by WheelRadiusOffset along the car's up axis, matching the body
            // lift in ApplyBodyRollTransform.
            position += transform.up * WheelRadiusOffset;

            bool frontWheel = (i == CarWheel.FrontLeft || i == CarWheel.FrontRight);
            // The collider's own steer angle is already in the pose, so this rotates by the
            // difference to show visualSteerAngle instead. For example, a collider at 10 degrees
            // and a visual angle of 25 degrees adds 15 degrees about the car's up axis.
            if (frontWheel)
                quat = Quaternion.AngleAxis(visualSteerAngle - colliders[i].steerAngle, transform.up) * quat;

            WheelMeshes[i].transform.position = position;
            WheelMeshes[i].transform.rotation = quat;

            MeshRenderer caliperMeshRenderer = BrakeCaliperMeshRenderers[i];
            if (caliperMeshRenderer != null)
            {
                // Calipers take the car's rotation rather than the wheel's, so they do not spin.
                // Left calipers are yawed 180 degrees, and front calipers add the visual steer
                // angle.
                bool left = (i == CarWheel.FrontLeft || i == CarWheel.RearLeft);
                float yaw = left ? 180.0f : 0.0f;
                if (frontWheel)
                    yaw += visualSteerAngle;
                caliperMeshRenderer.transform.rotation = (transform.rotation * Quaternion.Euler(0.0f, yaw, 0.0f));
            }
        }

        // Blur work runs only once the materials are cloned and every wheel has a blurred spoke
        // mesh, so the shared prefab materials are not edited here.
        if (MaterialsDuplicated && WheelBlurEnabled)
        {
            // The axle's blur is its speed over MaxWheelBlurSpeed, clamped to 0..1. With the
            // default 30 mph, 12 mph gives 0.4: the sharp spokes get opacity 0.6, and the blurred
            // spokes are passed 0.6 as their blur, giving opacity 0.4 times 0.75, which is 0.3.
            float frontBlur = Mathf.Clamp01(frontWheelSpeedMPH / MaxWheelBlurSpeed);
            // The comparison is exact. Work is skipped only while the clamped value stays the
            // same, which holds at rest (0) and at or above the full-blur speed (1).
            if (frontBlur != LastFrontWheelBlurAmount)
            {
                UpdateWheelBlur(WheelSpokeMeshRenderers[CarWheel.FrontLeft], WheelSpokeMeshRenderers[CarWheel.FrontRight], FrontWheelSpokesMaterialProperties, FrontWheelSpokesMaterial, frontBlur, LastFrontWheelBlurAmount, 1.0f);
                UpdateWheelBlur(WheelSpokeBlurredMeshRenderers[CarWheel.FrontLeft], WheelSpokeBlurredMeshRenderers[CarWheel.FrontRight], FrontWheelSpokesBlurredMaterialProperties, FrontWheelSpokesBlurredMaterial, 1.0f - frontBlur, 1.0f - LastFrontWheelBlurAmount, MaxWheelBlurOpacity);
                UpdateTyreBlur(FrontTyreMaterial, frontBlur);
            }

            float rearBlur = Mathf.Clamp01(rearWheelSpeedMPH / MaxWheelBlurSpeed); ;
            if (rearBlur != LastRearWheelBlurAmount)
            {
                UpdateWheelBlur(WheelSpokeMeshRenderers[CarWheel.RearLeft], WheelSpokeMeshRenderers[CarWheel.RearRight], RearWheelSpokesMaterialProperties, RearWheelSpokesMaterial, rearBlur, LastRearWheelBlurAmount, 1.0f);
                UpdateWheelBlur(WheelSpokeBlurredMeshRenderers[CarWheel.RearLeft], WheelSpokeBlurredMeshRenderers[CarWheel.RearRight], RearWheelSpokesBlurredMaterialProperties, RearWheelSpokesBlurredMaterial, 1.0f - rearBlur, 1.0f - LastRearWheelBlurAmount, MaxWheelBlurOpacity);
                UpdateTyreBlur(RearTyreMaterial, rearBlur);
            }

            // Stored after both axles are handled, so the next frame's change tests and
            // blend-switch checks compare against this frame.
            LastFrontWheelBlurAmount = frontBlur;
            LastRearWheelBlurAmount = rearBlur;
        }
    }

    /// <summary>
    /// Shows one spoke mesh pair at an opacity of (1 - blur) times maxOpacity, or hides the pair
    /// when blur is exactly 1. The sharp spokes are passed blur and the blurred spokes 1 - blur, so
    /// the two meshes cross-fade: at 0 only the sharp ones show, and at 1 only the blurred ones.
    /// </summary>
    private void UpdateWheelBlur(MeshRenderer leftRenderer, MeshRenderer rightRenderer, MaterialPropertyBlock matProperties, Material mat, float blur, float lastBlur, float maxOpacity)
    {
        bool blurEnabled = (blur != 1.0f);

        if (leftRenderer != null)
            leftRenderer.enabled = blurEnabled;
        if (rightRenderer != null)
            rightRenderer.enabled = blurEnabled;

        if (!blurEnabled)
            return;

        // The opacity goes through the per-axle property block, so left and right share it while
        // the material itself is untouched.
        matProperties.SetFloat(WheelSpokesOpacityPropertyID, (1.0f - blur) * maxOpacity);

        if (leftRenderer != null)
            leftRenderer.SetPropertyBlock(matProperties);
        if (rightRenderer != null)
            rightRenderer.SetPropertyBlock(matProperties);

        // Only update the blend properties if we're using a 100% opaque colour, otherwise we'll need to duplicate the shader
        if (mat != null && maxOpacity == 1.0f)
        {
            // The blend state flips only when the blur crosses zero. Any nonzero blur gets alpha
            // blending with no depth write in queue 3000; exactly zero restores opaque blending,
            // depth write and queue 2030.
            bool newIsAlpha = (blur != 0.0f);
            bool wasAlpha = (lastBlur != 0.0f);
            if (newIsAlpha != wasAlpha)
            {
                // We dynamically set the blends based on if we're using an alpha or not, so that the shaders don't end up alpha tested adding extra shader overdraw
                if (newIsAlpha)
                {
                    mat.SetInt(WheelSourceColourBlendPropertyID, (int)BlendMode.SrcAlpha);
                    mat.SetInt(WheelDestColourBlendPropertyID, (int)BlendMode.OneMinusSrcAlpha);
                    mat.SetInt(WheelSourceAlphaBlendPropertyID, (int)BlendMode.OneMinusDstAlpha);
                    mat.SetInt(WheelDestAlphaBlendPropertyID, (int)BlendMode.One);
                    mat.SetInt(WheelZWritePropertyID, 0);
                    mat.renderQueue = AlphaWheelRenderQueue;
                }
                else
                {
                    mat.SetInt(WheelSourceColourBlendPropertyID, (int)BlendMode.One);
                    mat.SetInt(WheelDestColourBlendPropertyID, (int)BlendMode.Zero);
                    mat.SetInt(WheelSourceAlphaBlendPropertyID, (int)BlendMode.One);
                    mat.SetInt(WheelDestAlphaBlendPropertyID, (int)BlendMode.Zero);
                    mat.SetInt(WheelZWritePropertyID, 1);
                    mat.renderQueue = OpaqueWheelRenderQueue;
                }
            }
        }
    }

    /// <summary>
    /// The tyre clone blends to its blurred albedo by the axle's blur amount; DuplicateMaterials
    /// makes sure _AlbedoBlurred is set.
    /// </summary>
    private void UpdateTyreBlur(Material mat, float blur)
    {
        if (mat != null)
        {
            mat.SetFloat(WheelBlurPropertyID, blur);
        }
    }

    /// <summary>
    /// Converts the centre of LocalBodyBounds from the visual body's local space to world space, so
    /// the point follows the body's pitch and roll.
    /// </summary>
    public Vector3 GetVisualBodyCentre()
    {
        return VisualBodyTransform.TransformPoint(LocalBodyBounds.center);
    }

    /// <summary>
    /// Pushes the current spline lighting and reflection cubemaps into every car material. The
    /// three lights are reordered, and the direction and colour matrices and the AO planes are
    /// built once. Comparing with the last call decides which cubemap and keyword updates are
    /// needed. The result goes to the clones when they exist, otherwise to the originals.
    /// </summary>
    public void UpdateLighting(InterpolatedSplineLightingNode lighting, ActiveReflectionCubemaps activeCubemaps)
    {
        // Lights with nonzero specular fill the first slots, then the rest follow, each group
        // keeping its 1-2-3 order. For example, specular values 0, 0.5 and 0 give Light2, Light1,
        // Light3 with a specular count of 1. Each light lands in exactly one group, so exactly
        // three slots are written.
        int specLightCount = 0;
        if (lighting.Light1.Specular != 0.0f)
            SplineLights[specLightCount++] = lighting.Light1;
        if (lighting.Light2.Specular != 0.0f)
            SplineLights[specLightCount++] = lighting.Light2;
        if (lighting.Light3.Specular != 0.0f)
            SplineLights[specLightCount++] = lighting.Light3;
        // The shader is given at least one and at most ShaderLods.NumSpecularLights specular
        // lights. With no specular lights the count is still 1, and slot 0, which is then Light1,
        // is treated as specular.
        int lightCount = Mathf.Clamp(specLightCount, 1, ShaderLods.NumSpecularLights);
        if (lighting.Light1.Specular == 0.0f)
            SplineLights[specLightCount++] = lighting.Light1;
        if (lighting.Light2.Specular == 0.0f)
            SplineLights[specLightCount++] = lighting.Light2;
        if (lighting.Light3.Specular == 0.0f)
            SplineLights[specLightCount++] = lighting.Light3;

        // The rows hold the negated direction of each reordered light; the fourth row is zero.
        Matrix4x4 lightDirs = new Matrix4x4();
        lightDirs.SetRow(0, -SplineLights[0].Dir);
        lightDirs.SetRow(1, -SplineLights[1].Dir);
        lightDirs.SetRow(2, -SplineLights[2].Dir);
        lightDirs.SetRow(3, Vector4.zero);

        Matrix4x4 lightCols = new Matrix4x4();
        // Each colour is converted to linear space together with its light's specular value
        // through ShaderConsts.ToLinear.
        lightCols.SetRow(0, ShaderConsts.ToLinear(SplineLights[0].Color, SplineLights[0].Specular));
        lightCols.SetRow(1, ShaderConsts.ToLinear(SplineLights[1].Color, SplineLights[1].Specular));
        lightCols.SetRow(2, ShaderConsts.ToLinear(SplineLights[2].Color, SplineLights[2].Specular));
        lightCols.SetRow(3, Vector4.zero);

        // The AO planes pass through the body origin, with normals along the body's right and up
        // axes, so wheel and tyre AO follows the body as it pitches and rolls.
        Vector4 aoHorizPlane = MathUtils.PlaneToVector4(VisualBodyTransform.right, VisualBodyTransform.position);
        Vector4 aoVertPlane = MathUtils.PlaneToVector4(VisualBodyTransform.up, VisualBodyTransform.position);

        // Change flags read by the per-material overload during this call. Cubemaps are cleared
        // only on the change to none. Slots 1 and 2 are rebound when their cubemap changed, and
        // always in the editor. The blend is rewritten when weight 0 changed, and keywords when
        // the cubemap count or the light count changed.
        SetCubemapsToNull = (activeCubemaps.Count == 0 && LastActiveReflectionCubemaps.Count != 0);
        UpdateCubemap1 = (activeCubemaps.Count >= 1 && (activeCubemaps.Cubemaps[0] != LastActiveReflectionCubemaps.Cubemaps[0] || Application.isEditor));
        UpdateCubemap2 = (activeCubemaps.Count >= 2 && (activeCubemaps.Cubemaps[1] != LastActiveReflectionCubemaps.Cubemaps[1] || Application.isEditor));
        UpdateCubemapBlend = (activeCubemaps.Count >= 1 && activeCubemaps.Weights[0] != LastActiveReflectionCubemaps.Weights[0]);
        UpdateCubemapShaderKeywords = (activeCubemaps.Count != LastActiveReflectionCubemaps.Count);
        UpdateLightingShaderKeywords = (lightCount != LastSpecLightCount);

        // With clones, only materials on currently active body pieces are lit, plus the wheel,
        // tyre, spoke, blurred spoke and caliper clones. The AO planes go to the wheel, tyre and
        // spoke materials only.
        if (MaterialsDuplicated)
        {
            int count = ActiveBodyPaintMaterials.Count;
            for (int i = 0; i < count; ++i)
            {
                Material mat = ActiveBodyPaintMaterials[i];
                UpdateLighting(mat, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            }
            count = ActiveBodyDetailMaterials.Count;
            for (int i = 0; i < count; ++i)
            {
                Material mat = ActiveBodyDetailMaterials[i];
                UpdateLighting(mat, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            }
            UpdateLighting(FrontWheelMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            UpdateLighting(RearWheelMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            UpdateLighting(FrontTyreMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            UpdateLighting(RearTyreMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            UpdateLighting(FrontWheelSpokesMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            UpdateLighting(RearWheelSpokesMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            UpdateLighting(FrontWheelSpokesBlurredMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            UpdateLighting(RearWheelSpokesBlurredMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            UpdateLighting(BrakeCaliperMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);

            UpdateAOPlanes(FrontWheelMaterial, aoHorizPlane, aoVertPlane);
            UpdateAOPlanes(RearWheelMaterial, aoHorizPlane, aoVertPlane);
            UpdateAOPlanes(FrontTyreMaterial, aoHorizPlane, aoVertPlane);
            UpdateAOPlanes(RearTyreMaterial, aoHorizPlane, aoVertPlane);
            UpdateAOPlanes(FrontWheelSpokesMaterial, aoHorizPlane, aoVertPlane);
            UpdateAOPlanes(RearWheelSpokesMaterial, aoHorizPlane, aoVertPlane);
            UpdateAOPlanes(FrontWheelSpokesBlurredMaterial, aoHorizPlane, aoVertPlane);
            UpdateAOPlanes(RearWheelSpokesBlurredMaterial, aoHorizPlane, aoVertPlane);
        }
        else
        {
            // Without clones, the shared originals are lit directly: the paint, the detail
            // materials, the wheel and the tyre.
            UpdateLighting(OriginalPaintMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            for (int i = BodyDetailMaterials.Count, j = 0; j < i; ++j)
            {
                Material mat = BodyDetailMaterials[j];
                UpdateLighting(mat, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            }
            UpdateLighting(OriginalWheelMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);
            UpdateLighting(OriginalTyreMaterial, lighting, lightDirs, lightCols, lightCount, activeCubemaps);

            UpdateAOPlanes(OriginalWheelMaterial, aoHorizPlane, aoVertPlane);
            UpdateAOPlanes(OriginalTyreMaterial, aoHorizPlane, aoVertPlane);
        }

        // Remembers this call's state, so the next call rewrites only what changed.
        LastActiveReflectionCubemaps.CopyFrom(activeCubemaps);
        LastSpecLightCount = lightCount;
    }

    private void UpdateAOPlanes(Material mat, Vector4 aoHorizPlane, Vector4 aoVertPlane)
    {
        if (mat != null)
        {
            mat.SetVector(AOHorizPlanePropertyID, aoHorizPlane);
            mat.SetVector(AOVertPlanePropertyID, aoVertPlane);
        }
    }

    /// <summary>
    /// Writes the lighting for one material; null materials are skipped, so missing clones cause no
    /// error. Ambient colour and the two light matrices are set on every call. Keywords and cubemap
    /// bindings are set only when the flags computed by the public overload say they changed.
    /// </summary>
    private void UpdateLighting(Material mat, InterpolatedSplineLightingNode lighting, Matrix4x4 lightDirs, Matrix4x4 lightCols, int specLightCount, ActiveReflectionCubemaps activeCubemaps)
    {
        if (mat != null)
        {
            mat.SetVector(LightAmbientColorPropertyID, lighting.AmbientColor);
            mat.SetMatrix(LightDirsPropertyID, lightDirs);
            mat.SetMatrix(LightColorsPropertyID, lightCols);

            if (UpdateLightingShaderKeywords)
            {
                InterpolatedSplineLighting.SetShaderKeywords(mat, specLightCount);
            }

            if (SetCubemapsToNull)
            {
                // Only the first cubemap slot is cleared, and the blend weight is set to 0.
                ReflectionCubemap.SetNullShaderProperties(mat, ReflectionCubemapPropertyIDs[0]);
                mat.SetFloat(ReflectionCubemapBlendID, 0.0f);
            }
            else
            {
                if (UpdateCubemap1)
                    activeCubemaps.Cubemaps[0].SetShaderProperties(mat, ReflectionCubemapPropertyIDs[0]);
                if (UpdateCubemap2)
                    activeCubemaps.Cubemaps[1].SetShaderProperties(mat, ReflectionCubemapPropertyIDs[1]);
                if (UpdateCubemapBlend)
                    mat.SetFloat(ReflectionCubemapBlendID, activeCubemaps.Weights[0]);
            }

            if (UpdateCubemapShaderKeywords)
            {
                activeCubemaps.SetShaderKeywords(mat);
            }
        }
    }

    /// <summary>
    /// Sets the wheel AO scale and offset vector on the clones when they exist, otherwise on the
    /// originals, then decides whether speed blur can run. Blur needs every wheel to have a blurred
    /// spoke renderer with a material; a single missing one disables blur for the whole car.
    /// </summary>
    public void InitMaterialProperties()
    {
        Vector4 aoScaleAndOffsets = new Vector4();
        aoScaleAndOffsets.x = WheelAODepthScale;
        aoScaleAndOffsets.y = WheelAODepthOffset;
        aoScaleAndOffsets.z = WheelAOHeightScale;
        aoScaleAndOffsets.w = WheelAOHeightOffset;

        if (MaterialsDuplicated)
        {
            if (FrontWheelMaterial != null)
                FrontWheelMaterial.SetVector(AOPlaneScaleAndOffsetsPropertyID, aoScaleAndOffsets);
            if (RearWheelMaterial != null)
                RearWheelMaterial.SetVector(AOPlaneScaleAndOffsetsPropertyID, aoScaleAndOffsets);
            if (FrontTyreMaterial != null)
                FrontTyreMaterial.SetVector(AOPlaneScaleAndOffsetsPropertyID, aoScaleAndOffsets);
            if (RearTyreMaterial != null)
                RearTyreMaterial.SetVector(AOPlaneScaleAndOffsetsPropertyID, aoScaleAndOffsets);
            if (FrontWheelSpokesMaterial != null)
                FrontWheelSpokesMaterial.SetVector(AOPlaneScaleAndOffsetsPropertyID, aoScaleAndOffsets);
            if (RearWheelSpokesMaterial != null)
                RearWheelSpokesMaterial.SetVector(AOPlaneScaleAndOffsetsPropertyID, aoScaleAndOffsets);
            if (FrontWheelSpokesBlurredMaterial != null)
                FrontWheelSpokesBlurredMaterial.SetVector(AOPlaneScaleAndOffsetsPropertyID, aoScaleAndOffsets);
            if (RearWheelSpokesBlurredMaterial != null)
                RearWheelSpokesBlurredMaterial.SetVector(AOPlaneScaleAndOffsetsPropertyID, aoScaleAndOffsets);
        }
        else
        {
            if (OriginalWheelMaterial != null)
                OriginalWheelMaterial.SetVector(AOPlaneScaleAndOffsetsPropertyID, aoScaleAndOffsets);
            if (OriginalTyreMaterial != null)
                OriginalTyreMaterial.SetVector(AOPlaneScaleAndOffsetsPropertyID, aoScaleAndOffsets);
        }

        WheelBlurEnabled = true;
        for (int i = 0; i < CarWheel.Count; ++i)
        {
            MeshRenderer renderer = WheelSpokeBlurredMeshRenderers[i];
            if (renderer == null || renderer.sharedMaterial == null)
            {
                WheelBlurEnabled = false;
                break;
            }
        }
    }

    /// <summary>
    /// Builds the exhaust and brake-light trails for this car. Nothing is created at shader LOD 2,
    /// or when either prefab cannot be found; TrailRenderers then stays null and SetTrailsEnabled
    /// does nothing.
    /// </summary>
    public void InitTrails()
    {
        if (ShaderLods.Lod == 2)
            return;

        GameObject brakeLightTrailPrefab = null;
        GameObject exhaustTrailPrefab = null;
        // The prefabs come from the injected CarResources when one is set; otherwise they are
        // loaded by the variant's model name, which needs a variant to have been applied first.
        if (m_car_resources != null)
        {
            brakeLightTrailPrefab = m_car_resources.BrakeLightTrailPrefab;
            exhaustTrailPrefab = m_car_resources.ExhaustTrailPrefab;
        }
        else
        {
            brakeLightTrailPrefab = CarResources.LoadBrakeTrailPrefab(Variant.ModelName);
            exhaustTrailPrefab = CarResources.LoadExhaustTrailPrefab(Variant.ModelName);
        }

        if (brakeLightTrailPrefab == null || exhaustTrailPrefab == null)
            return;

        TrailRenderers = new List<TrailRenderer>();

        foreach (Transform point in ExhaustPoints)
        {
            GameObject trail = Instantiate(exhaustTrailPrefab);
            // SetParent with worldPositionStays false keeps the prefab's local offset relative to
            // the anchor point.
            trail.transform.SetParent(point, false);
            TrailRenderers.Add(trail.GetComponentInChildren<TrailRenderer>(true));
        }

        foreach (Transform point in BrakeLightPoints)
        {
            GameObject trail = Instantiate(brakeLightTrailPrefab);
            trail.transform.SetParent(point, false);
            TrailRenderers.Add(trail.GetComponentInChildren<TrailRenderer>(true));
        }

        // Reading TrailRenderer.material makes a per-renderer copy, so each trail fades on its
        // own.
        foreach (TrailRenderer trailRenderer in TrailRenderers)
        {
            trailRenderer.material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, 0.0f)); // Start the trail fully transparent, in case it has some colour in the original prefab
        }
    }

    /// <summary>
    /// Starts a fade on every trail only when the requested state changes. The flag is recorded
    /// even when no trails exist.
    /// </summary>
    public void SetTrailsEnabled(bool enabled)
    {
        if (TrailRenderers != null && LightTrailsEnabled != enabled)
        {
            for (int i = 0; i < TrailRenderers.Count; ++i)
            {
                CoroutineHelper.StartCoroutine(FadeTrail(TrailRenderers[i], enabled));
            }
        }
        LightTrailsEnabled = enabled;
    }

    /// <summary>
    /// Fades the trail's _TintColor alpha over 0.4 seconds of unscaled time, so it runs at the same
    /// speed while the game is paused or slowed. Fading in enables the renderer first; fading out
    /// disables it only after the alpha reaches 0.
    /// </summary>
    private IEnumerator FadeTrail(TrailRenderer trailRenderer, bool trailEnabled)
    {
        const float duration = 0.4f;
        float time = 0.0f;
        Color newColour = trailRenderer.material.GetColor("_TintColor");
        if (trailEnabled)
        {
            trailRenderer.enabled = trailEnabled;
        }
        while (time <= duration)
        {
            // For example, 0.1 s into a fade-in gives progress 0.25 and alpha 0.25; a fade-out at
            // the same point gives alpha 0.75.
            float progress = time / duration;
            newColour.a = trailEnabled ? progress : (1.0f - progress);
            trailRenderer.material.SetColor("_TintColor", newColour);

            time += Time.unscaledDeltaTime;
            yield return null;

            // Stops quietly if the trail was destroyed while waiting for the next frame.
            if (trailRenderer == null)
            {
                yield break;
            }
        }
        // Snaps to the exact end value, since the last alpha written inside the loop can fall
        // short of 1 or 0.
        newColour.a = trailEnabled ? 1 : 0;
        trailRenderer.material.SetColor("_TintColor", newColour);
        if (!trailEnabled)
        {
            trailRenderer.enabled = trailEnabled;
        }
    }

    /// <summary>
    /// Builds WheelLodInfos: for every wheel child mesh, the matching lod0, lod1 and lod2 meshes,
    /// found by name among the car's mesh assets. The lodN tag in the current mesh's lowercased
    /// name says which slot it fills. The other two slots are found by swapping the tag, falling
    /// back to the current mesh with a warning.
    /// </summary>
    public void FindWheelLods()
    {
        Object[] meshAssets = null;
        // Mesh assets come from CarResources when one is injected; otherwise they are loaded by
        // the current variant's model name.
        if (m_car_resources != null)
        {
            meshAssets = m_car_resources.MeshAssets;
        }
        else
        {
            meshAssets = CarResources.LoadMeshAssets(Variant.ModelName);
        }
        WheelLodInfos = new List<WheelLodInfo>();
        foreach (GameObject wheelObj in WheelMeshes)
        {
            // This includes the wheel object itself and its active descendants that have a mesh
            // filter, so the hub, the spokes, the blurred spokes and the calipers each get their
            // own entry.
            MeshFilter[] meshFilters = wheelObj.GetComponentsInChildren<MeshFilter>();
            foreach (MeshFilter meshFilter in meshFilters)
            {
                if (meshFilter.sharedMesh != null)
                {
                    WheelLodInfo wheelLodInfo = new WheelLodInfo();
                    wheelLodInfo.MeshFilter = meshFilter;
                    wheelLodInfo.LodMeshInfos = new WheelLodInfo.MeshInfo[3];
                    string meshName = meshFilter.sharedMesh.name.ToLower();

                    if (meshName.Contains("lod0"))
                    {
                        wheelLodInfo.OriginalLodIndex = 0;
                        wheelLodInfo.LodMeshInfos[0].Mesh = meshFilter.sharedMesh;
                        wheelLodInfo.LodMeshInfos[1].Mesh = FindMeshAsset(meshAssets, meshName.Replace("lod0", "lod1"), meshFilter.sharedMesh);
                        wheelLodInfo.LodMeshInfos[2].Mesh = FindMeshAsset(meshAssets, meshName.Replace("lod0", "lod2"), meshFilter.sharedMesh);
                    }
                    else if (meshName.Contains("lod1"))
                    {
                        wheelLodInfo.OriginalLodIndex = 1;
                        wheelLodInfo.LodMeshInfos[0].Mesh = FindMeshAsset(meshAssets, meshName.Replace("lod1", "lod0"), meshFilter.sharedMesh);
                        wheelLodInfo.LodMeshInfos[1].Mesh = meshFilter.sharedMesh;
                        wheelLodInfo.LodMeshInfos[2].Mesh = FindMeshAsset(meshAssets, meshName.Replace("lod1", "lod2"), meshFilter.sharedMesh);
                    }
                    else if (meshName.Contains("lod2"))
                    {
                        wheelLodInfo.OriginalLodIndex = 2;
                        wheelLodInfo.LodMeshInfos[0].Mesh = FindMeshAsset(meshAssets, meshName.Replace("lod2", "lod0"), meshFilter.sharedMesh);
                        wheelLodInfo.LodMeshInfos[1].Mesh = FindMeshAsset(meshAssets, meshName.Replace("lod2", "lod1"), meshFilter.sharedMesh);
                        wheelLodInfo.LodMeshInfos[2].Mesh = meshFilter.sharedMesh;
                    }
                    else
                    {
                        // The error is logged but the mesh is not skipped: the entry is still
                        // added, with OriginalLodIndex 0 and no mesh in any of its three slots.
                        Error(this, "Wheel mesh {0} doesn't contain lod number", meshFilter.sharedMesh.name.Quote());
                        // Fallthrough
                    }

                    // Materials are recorded only for multi-submesh meshes. For a single-submesh
                    // mesh, Materials stays null, and SetWheelLods leaves the renderer's materials
                    // alone.
                    if (meshFilter.sharedMesh.subMeshCount > 1)
                    {
                        // If our mesh has submeshes, we have to do some special handling because ModelMerger4 russianly odders them by volume. Reorder them to match the source meshes
                        Renderer renderer = meshFilter.GetComponent<Renderer>();
                        if (renderer != null)
                        {
                            // The current mesh's submesh indices, sorted by bounding-box volume,
                            // smallest first.
                            List<int> FBXSubMeshOrder = GetSubMeshSizeOrder(meshFilter.sharedMesh);

                            // We don't need to do this for the current LOD since we already have its materials
                            for (int i = 0; i < LodCount; ++i)
                            {
                                if (i == wheelLodInfo.OriginalLodIndex)
                                {
                                    // The current LOD keeps the renderer's materials as they are.
                                    wheelLodInfo.LodMeshInfos[i].Materials = renderer.sharedMaterials;
                                }
                                else if (wheelLodInfo.LodMeshInfos[i].Mesh != null)
                                {
                                    if (meshFilter.sharedMesh.subMeshCount != wheelLodInfo.LodMeshInfos[i].Mesh.subMeshCount)
                                    {
                                        // A submesh count mismatch is only logged. The remap below
                                        // then covers no more than the smaller of the LOD's
                                        // submesh count and the material count.
                                        Error(meshFilter.sharedMesh, "{0} has {1}, but {2} has {3}", meshFilter.sharedMesh.name.Quote(), meshFilter.sharedMesh.subMeshCount.Item("sub mesh"), wheelLodInfo.LodMeshInfos[i].Mesh.name.Quote(), wheelLodInfo.LodMeshInfos[i].Mesh.subMeshCount.Item("sub mesh"));
                                    }
                                    List<int> LODSubMeshOrder = GetSubMeshSizeOrder(wheelLodInfo.LodMeshInfos[i].Mesh);

                                    // Starts from a copy of the current materials, so slots the
                                    // remap does not reach keep their current material.
                                    wheelLodInfo.LodMeshInfos[i].Materials = new Material[renderer.sharedMaterials.Length];
                                    System.Array.Copy(renderer.sharedMaterials, wheelLodInfo.LodMeshInfos[i].Materials, renderer.sharedMaterials.Length);

                                    int numSubMeshes = Mathf.Min(LODSubMeshOrder.Count, renderer.sharedMaterials.Length);
                                    for (int j = 0; j < numSubMeshes; ++j)
                                    {
                                        // For slot j, the code takes the LOD submesh ranked j by
                                        // volume, finds where that submesh index ranks in the
                                        // current mesh's order, and copies the material at that
                                        // rank. For example, with LOD order [2,0,1] and current
                                        // order [0,1,2], slot 0 looks up submesh 2, which ranks 2
                                        // in the current order, so slot 0 gets material 2.
                                        int matIdx = FBXSubMeshOrder.IndexOf(LODSubMeshOrder[j]);
                                        if (matIdx != -1)
                                            wheelLodInfo.LodMeshInfos[i].Materials[j] = renderer.sharedMaterials[matIdx];
                                    }
                                }
                            }
                        }
                    }
                    WheelLodInfos.Add(wheelLodInfo);
                }
            }
        }
    }

    /// <summary>
    /// Moves the active LOD's body pieces and all the wheels to the given layer; the other LOD
    /// groups are left as they are, and a Lod outside 0..2 changes nothing.
    /// </summary>
    public void SetLayer(int layer)
    {
        switch (Lod)
        {
            case 0:
                SetLayer(layer, Lod0MeshVariants, WheelMeshes);
                break;
            case 1:
                SetLayer(layer, Lod1MeshVariants, WheelMeshes);
                break;
            case 2:
                SetLayer(layer, Lod2MeshVariants, WheelMeshes);
                break;
        }
    }

    private void SetLayer(int layer, LodMeshVariants lodMeshVariants, GameObject[] wheelMeshes)
    {
        if (lodMeshVariants != null)
            lodMeshVariants.SetLayer(layer);

        if (wheelMeshes != null)
        {
            for (int i = wheelMeshes.Length, j = 0; j < i; ++j)
            {
                if (wheelMeshes[j] != null)
                    wheelMeshes[j].SetAllLayers(layer);
            }
        }
    }

    /// <summary>
    /// Returns submesh indices sorted by the volume of each submesh's axis-aligned bounding box,
    /// smallest first. The box starts at the vertex of the first index, so a flat submesh has
    /// volume 0. Ties have no guaranteed order, since List.Sort is unstable.
    /// </summary>
    private List<int> GetSubMeshSizeOrder(Mesh mesh)
    {
        float[] volumes = new float[mesh.subMeshCount];
        List<int> subMeshOrdering = new List<int>();
        for (int i = 0; i < mesh.subMeshCount; ++i)
        {
            Vector3[] vertices = mesh.vertices;
            int[] indices = mesh.GetIndices(i);
            Bounds bounds = new Bounds(vertices[indices[0]], Vector3.zero);
            foreach (int idx in indices)
            {
                bounds.Encapsulate(vertices[idx]);
            }
            volumes[i] = bounds.size.x * bounds.size.y * bounds.size.z;

            subMeshOrdering.Add(i);
        }
        subMeshOrdering.Sort((x, y) => volumes[x].CompareTo(volumes[y]));
        return subMeshOrdering;
    }

    /// <summary>
    /// Returns the first mesh asset whose lowercased name equals name exactly, so name must already
    /// be lowercase. Non-mesh objects are ignored. If nothing matches, the original mesh is
    /// returned, and that LOD slot repeats the current mesh.
    /// </summary>
    private Mesh FindMeshAsset(Object[] objects, string name, Mesh originalMesh)
    {
        foreach (Object obj in objects)
        {
            Mesh mesh = obj as Mesh;
            if (mesh != null && mesh.name.ToLower() == name)
                return mesh;
        }

        Warn(this, "Can't find lod wheel mesh {0}", name.Quote());
        return originalMesh;
    }

    /// <summary>
    /// Puts every wheel child on the given LOD's mesh, and on its remapped materials when it has
    /// them; lod must be 0, 1 or 2.
    /// </summary>
    public void SetWheelLods(int lod)
    {
        // Lazy initialisation for now, it'd probably be better to load everything upfront at some point
        if (WheelLodInfos == null)
            FindWheelLods();

        foreach (WheelLodInfo lodInfo in WheelLodInfos)
        {
            lodInfo.MeshFilter.sharedMesh = lodInfo.LodMeshInfos[lod].Mesh;
            Material[] mats = lodInfo.LodMeshInfos[lod].Materials;
            if (mats != null)
                lodInfo.MeshFilter.GetComponent<Renderer>().sharedMaterials = mats;
        }
    }

    /// <summary>
    /// Restores each wheel child's original mesh and materials and drops the cache, so the next
    /// SetWheelLods scans the hierarchy again.
    /// </summary>
    public void ResetWheelLods()
    {
        if (WheelLodInfos != null)
        {
            foreach (WheelLodInfo lodInfo in WheelLodInfos)
            {
                lodInfo.MeshFilter.sharedMesh = lodInfo.LodMeshInfos[lodInfo.OriginalLodIndex].Mesh;
                Material[] mats = lodInfo.LodMeshInfos[lodInfo.OriginalLodIndex].Materials;
                if (mats != null)
                    lodInfo.MeshFilter.GetComponent<Renderer>().sharedMaterials = mats;
            }
            WheelLodInfos = null;
        }
    }

    /// <summary>
    /// Moves the brake and main lamp levels towards their targets and writes them to the lamp and
    /// glow materials. At lightSpeed 8, a full fade takes 1/8 s, about 7.5 frames at 60 fps. With
    /// instant, both levels jump straight to 0 or 1.
    /// </summary>
    public void UpdateLights(bool brakeLightsOn, bool mainLightsOn, bool instant)
    {
        float lightSpeed = 8.0f;
        if (instant)
        {
            // This funky syntax avoids a compiler warning about operator precedence. Surely ! should automatically bind higher than ?... it doesn't
            BrakeLightTimer = !brakeLightsOn ? 0.0f : 1.0f;
            MainLightTimer = !mainLightsOn ? 0.0f : 1.0f;
        }
        else
        {
            if (brakeLightsOn)
                BrakeLightTimer = Mathf.Min(BrakeLightTimer + lightSpeed * Time.deltaTime, 1.0f);
            else
                BrakeLightTimer = Mathf.Max(BrakeLightTimer - lightSpeed * Time.deltaTime, 0.0f);

            if (mainLightsOn)
                MainLightTimer = Mathf.Min(MainLightTimer + lightSpeed * Time.deltaTime, 1.0f);
            else
                MainLightTimer = Mathf.Max(MainLightTimer - lightSpeed * Time.deltaTime, 0.0f);
        }

        if (BrakeLightMaterial != null)
        {
            // In the brake light's emissive mask, x is the tail-lamp level (main lights times
            // RearLightBrightness) and y the brake level. With the main lights on, the brakes off
            // and the default 0.5, x is 0.5 and y is 0.
            BrakeLightMaterial.SetVector(EmissiveMasksPropertyID, new Vector4(MainLightTimer * RearLightBrightness, BrakeLightTimer, 0.0f, 0.0f));
        }

        if (BrakeLightGlowMaterial != null)
        {
            Color brakeLightGlowColor = BrakeLightGlowColor;
            // The brake glow follows whichever is brighter, brake or tail lamp, by scaling the
            // original glow alpha.
            brakeLightGlowColor.a *= Mathf.Max(BrakeLightTimer, MainLightTimer * RearLightBrightness);
            BrakeLightGlowMaterial.SetColor(ColorPropertyID, brakeLightGlowColor);
        }

        if (HeadLightMaterial != null)
        {
            HeadLightMaterial.SetVector(EmissiveMasksPropertyID, new Vector4(MainLightTimer, 0.0f, 0.0f, 0.0f));
        }

        if (HeadLightGlowMaterial != null)
        {
            Color headLightGlowColor = HeadLightGlowColor;
            headLightGlowColor.a *= MainLightTimer;
            HeadLightGlowMaterial.SetColor(ColorPropertyID, headLightGlowColor);
        }

        if (BrakeLightOnlyGlows != null)
        {
            // Glows that belong only to braking are switched off outright while the brake level is
            // 0, rather than drawn with zero alpha.
            bool visible = (BrakeLightTimer > 0.0f);
            for (int i = 0; i < BrakeLightOnlyGlows.Count; ++i)
            {
                BrakeLightOnlyGlows[i].enabled = visible;
            }
        }
    }

    /// <summary>
    /// Clones a body material and swaps the clone into every body renderer, active or not, that
    /// uses the original. Badge materials, found by badge in the name, are also swapped on the
    /// sharp and blurred spoke meshes and moved to the badge queue, so they draw after the alpha
    /// wheels.
    /// </summary>
    private Material DuplicateBodyMaterial(Material oldMat)
    {
        Material newMat = Instantiate(oldMat);
        MeshRenderer[] meshRenderers = VisualBodyTransform.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer mr in meshRenderers)
        {
            ReplaceMaterial(mr, oldMat, newMat);
        }
        if (oldMat.name.ToLower().Contains("badge"))
        {
            for (int i = 0; i < CarWheel.Count; ++i)
            {
                ReplaceMaterial(WheelSpokeMeshRenderers[i], oldMat, newMat);
                ReplaceMaterial(WheelSpokeBlurredMeshRenderers[i], oldMat, newMat);
            }
            newMat.renderQueue = BadgeRenderQueue;
        }
        return newMat;
    }

    /// <summary>
    /// Clones a wheel material and swaps the clone onto one axle's left and right renderers. With
    /// forceAlpha, the clone gets alpha blending with no depth write and the transparent queue;
    /// otherwise it goes to the opaque wheel queue, 2030.
    /// </summary>
    private Material DuplicateWheelMaterial(Material oldMat, MeshRenderer leftRenderer, MeshRenderer rightRenderer, bool forceAlpha)
    {
        Material newMat = Instantiate(oldMat);
        ReplaceMaterial(leftRenderer, oldMat, newMat);
        ReplaceMaterial(rightRenderer, oldMat, newMat);

        if (forceAlpha)
        {
            newMat.SetInt(WheelSourceColourBlendPropertyID, (int)BlendMode.SrcAlpha);
            newMat.SetInt(WheelDestColourBlendPropertyID, (int)BlendMode.OneMinusSrcAlpha);
            newMat.SetInt(WheelSourceAlphaBlendPropertyID, (int)BlendMode.SrcAlpha);
            newMat.SetInt(WheelDestAlphaBlendPropertyID, (int)BlendMode.OneMinusSrcAlpha);
            newMat.SetInt(WheelZWritePropertyID, 0);
        }
        newMat.renderQueue = forceAlpha ? AlphaWheelRenderQueue : OpaqueWheelRenderQueue;

        return newMat;
    }

    /// <summary>
    /// Replaces every slot holding oldMat and records one undo entry per replaced slot. The array
    /// is written back only if something changed, and null renderers are ignored.
    /// DuplicateMaterialsUndoList must already exist.
    /// </summary>
    private void ReplaceMaterial(MeshRenderer renderer, Material oldMat, Material newMat)
    {
        if (renderer != null)
        {
            bool foundMat = false;
            Material[] mats = renderer.sharedMaterials;
            for (int i = 0; i < mats.Length; ++i)
            {
                if (mats[i] == oldMat)
                {
                    mats[i] = newMat;
                    DuplicateMaterialsUndoList.Push(new DuplicateMaterialUndo(renderer, i, oldMat));
                    foundMat = true;
                }
            }
            if (foundMat)
                renderer.sharedMaterials = mats;
        }
    }

    /// <summary>
    /// Tilts the visual body from the change in speed (pitch) and in heading (roll) since the last
    /// call. Each force is scaled, clamped, and low-pass filtered with frame-rate-corrected
    /// damping, then applied through ApplyBodyRollTransform. carAng is in degrees, and
    /// Time.deltaTime must be above zero.
    /// </summary>
    public void UpdateBodyRoll(Vector3 splineLook, float carSpeedMS, float carAng)
    {
        // Body pitch is calculated from the car's acceleration
        float currentCarAcceleration = (carSpeedMS - LastCarSpeedMS) / Time.deltaTime;
        float carPitchForce = currentCarAcceleration * BodyPitchAccelForce;
        carPitchForce = Mathf.Clamp(carPitchForce, -BodyPitchAccelMax, BodyPitchDecelMax);

        // Reduced pitching force on extreme speeds
        float strengthBySpeed = 0.0f;
        float speedMPH = carSpeedMS * MathUtils.MS2MPH;
        // The speed weighting rises linearly from 0 at 0 mph to 1 at BodyPitchMaxForceSpeed, falls
        // linearly back to 0 at BodyPitchMaxSpeed, and is 0 beyond that or when the speed is
        // negative. With the defaults 10 and 40, both 5 mph and 25 mph give 0.5 before easing.
        if (speedMPH >= 0.0f && speedMPH <= BodyPitchMaxForceSpeed)
            strengthBySpeed = (speedMPH / BodyPitchMaxForceSpeed);
        else if (speedMPH > BodyPitchMaxForceSpeed && speedMPH <= BodyPitchMaxSpeed)
            strengthBySpeed = 1.0f - ((speedMPH - BodyPitchMaxForceSpeed) / (BodyPitchMaxSpeed - BodyPitchMaxForceSpeed));
        carPitchForce *= EasingFunctions.SineEaseOut(strengthBySpeed);

        // Low pass filter the pitching force to ensure smooth motion
        float smoothing = GetTimeAdjustedFilterDamping(BodyPitchForceSmoothing);
        // Exponential smoothing: at 60 fps with the default 0.95, each frame keeps 95% of the old
        // value and takes 5% of the new force.
        SmoothedPitchForce = (carPitchForce * (1.0f - smoothing)) + (SmoothedPitchForce * smoothing);

        // Body roll is calculated from the car's angular acceleration
        float angDelta = carAng - LastCarAng;
        // Wraps the heading change into -180..180, so crossing 0/360 is not read as a huge turn.
        // For example, going from 350 to 10 degrees gives -340, which is corrected to +20.
        if (angDelta > 180.0f)
            angDelta -= 360.0f;
        else if (angDelta < -180.0f)
            angDelta += 360.0f;
        float currentCarAngularAcceleration = angDelta / Time.deltaTime;
        float carRollForce = currentCarAngularAcceleration * BodyRollForce;
        carRollForce = Mathf.Clamp(carRollForce, -BodyRollMax, BodyRollMax);

        // Low pass filter the rolling force to ensure smooth motion
        float rollingForceSmoothing = GetTimeAdjustedFilterDamping(BodyRollForceSmoothing);
        SmoothedRollForce = (carRollForce * (1.0f - rollingForceSmoothing)) + (SmoothedRollForce * rollingForceSmoothing);

        // A horizontal axis at right angles to the spline direction, formed from its x and z
        // parts; a look of (0,0,1) gives (1,0,0).
        Vector3 bodyPitchAxis = new Vector3(splineLook.z, 0.0f, -splineLook.x);

        ApplyBodyRollTransform(bodyPitchAxis, SmoothedPitchForce, SmoothedRollForce);

        LastCarSpeedMS = carSpeedMS;
        LastCarAng = carAng;
    }

    /// <summary>
    /// Converts a per-frame damping tuned at 60 fps into one for the current frame time, so
    /// smoothing takes the same real time at any frame rate. With damping 0.95, k is 1/60 times 19,
    /// about 0.3167. At 60 fps the result is 0.3167 / (0.3167 + 0.0167) = 0.95; at 30 fps it is
    /// 0.3167 / 0.35, about 0.905.
    /// </summary>
    public float GetTimeAdjustedFilterDamping(float damping)
    {
        float k = 0.016666668f /* 1.0 / 60.0 */ * damping / (1.0f - damping);
        float filterDamping = k / (k + Time.deltaTime);
        return filterDamping;
    }

    /// <summary>
    /// Rebuilds the body pose from the rest pose: roll about the body's own forward axis, then
    /// pitch about the given world-space axis. The body is then raised by WheelRadiusOffset plus
    /// the larger of the two height terms. For example, 3 degrees of pitch at 0.01 gives 0.03 and
    /// 10 degrees of roll at 0.005 gives 0.05, so the body rises 0.05.
    /// </summary>
    public void ApplyBodyRollTransform(Vector3 pitchAxis, float pitchRotation, float rollRotation)
    {
        VisualBodyTransform.localRotation = VisualBodyDefaultRotation;
        VisualBodyTransform.Rotate(Vector3.forward, rollRotation, Space.Self);
        if (pitchRotation != 0.0f)
            VisualBodyTransform.Rotate(pitchAxis, pitchRotation, Space.World);

        float pitchHeightScaleVal = Mathf.Abs(pitchRotation) * BodyPitchHeightScale;
        float rollHeightScaleVal = Mathf.Abs(rollRotation) * BodyRollHeightScale;
        float heightScaleVal = Mathf.Max(pitchHeightScaleVal, rollHeightScaleVal);
        VisualBodyTransform.localPosition = VisualBodyDefaultPosition + new Vector3(0.0f, WheelRadiusOffset + heightScaleVal, 0.0f);
    }

    /// <summary>
    /// Builds one merged body proxy from the active body meshes, and one wheel proxy mesh from the
    /// rear-right wheel's hub and blurred spoke meshes. The wheel proxy mesh is placed under each
    /// of the four wheels. Both proxy materials are loaded from Resources by name.
    /// </summary>
    private void CreateDepthProxies()
    {
        Stopwatch stopwatch = Stopwatch.StartNew();
        Material proxyMatBody = Resources.Load("DepthProxyMatCarBody") as Material;
        Material proxyMatWheels = Resources.Load("DepthProxyMat") as Material;

        BodyDepthProxyMesh = CreateDepthProxyMesh(ActiveBodyMeshes);
        BodyDepthProxy = CreateDepthProxyObject(transform, BodyDepthProxyMesh, proxyMatBody);

        if (WheelMeshes[CarWheel.RearRight] != null)
        {
            List<Mesh> meshesList = new List<Mesh>();
            MeshFilter rearMeshFilter = WheelMeshes[CarWheel.RearRight].GetComponent<MeshFilter>();
            if (rearMeshFilter != null && rearMeshFilter.sharedMesh != null)
                meshesList.Add(rearMeshFilter.sharedMesh);
            if (WheelSpokeBlurredMeshRenderers[CarWheel.RearRight] != null)
            {
                MeshFilter rearBlurredMeshFilter = WheelSpokeBlurredMeshRenderers[CarWheel.RearRight].GetComponent<MeshFilter>();
                if (rearBlurredMeshFilter != null && rearBlurredMeshFilter.sharedMesh != null)
                    meshesList.Add(rearBlurredMeshFilter.sharedMesh);
            }

            WheelDepthProxyMesh = CreateDepthProxyMesh(meshesList); // Use one for both wheels, snce they're the same in reverse...
            WheelDepthProxies = new GameObject[4];
            for (int i = 0; i < CarWheel.Count; ++i)
                WheelDepthProxies[i] = CreateDepthProxyObject(WheelMeshes[i].transform, WheelDepthProxyMesh, proxyMatWheels);
        }

        Info("Depth proxy creation for {0} took {1:F2}ms", name, stopwatch.Elapsed.TotalMilliseconds);
    }

    /// <summary>
    /// Creates a child object on the depth proxy layer at the parent's origin, with shadows, light
    /// probes and reflection probes turned off.
    /// </summary>
    private GameObject CreateDepthProxyObject(Transform parent, Mesh mesh, Material mat)
    {
        GameObject proxy = new GameObject("DepthProxy");
        proxy.transform.parent = parent;
        proxy.layer = RaycastMask.GetLayer(eLayers.RenderToDepthProxy);
        proxy.transform.localPosition = Vector3.zero;
        proxy.transform.localRotation = Quaternion.identity;

        MeshRenderer renderer = proxy.AddComponent<MeshRenderer>();
        renderer.shadowCastingMode = ShadowCastingMode.Off;
        renderer.receiveShadows = false;
        renderer.sharedMaterial = mat;
        renderer.lightProbeUsage = LightProbeUsage.Off;
        renderer.reflectionProbeUsage = ReflectionProbeUsage.Off;

        MeshFilter meshFilter = proxy.AddComponent<MeshFilter>();
        meshFilter.sharedMesh = mesh;

        return proxy;
    }

    /// <summary>
    /// Welds the given meshes into one position-only mesh in which vertices with identical
    /// positions, across all the meshes, share one index. The first pass numbers unique positions
    /// in the order triangles use them and counts the indices. The second pass rewrites each
    /// triangle through that table. For example, two triangles sharing an edge (six indices over
    /// four positions) yield four vertices and six indices.
    /// </summary>
    private Mesh CreateDepthProxyMesh(List<Mesh> meshes)
    {
        int vertsCount = 0;
        int indicesCount = 0;
        Dictionary<Vector3, int> uniqueVertsDict = new Dictionary<Vector3, int>();
        foreach (Mesh mesh in meshes)
        {
            Vector3[] verts = mesh.vertices;
            int[] tris = mesh.triangles;
            for (int i = 0; i < tris.Length; ++i)
            {
                Vector3 vert = verts[tris[i]];
                if (!uniqueVertsDict.ContainsKey(vert))
                {
                    uniqueVertsDict.Add(vert, vertsCount++);
                }
            }
            indicesCount += tris.Length;
        }

        int[] indices = new int[indicesCount];
        indicesCount = 0;
        foreach (Mesh mesh in meshes)
        {
            Vector3[] verts = mesh.vertices;
            int[] tris = mesh.triangles;
            for (int i = 0; i < tris.Length; i += 3)
            {
                Vector3 v0 = verts[tris[i]];
                Vector3 v1 = verts[tris[i + 1]];
                Vector3 v2 = verts[tris[i + 2]];
                int i0 = uniqueVertsDict[v0];
                int i1 = uniqueVertsDict[v1];
                int i2 = uniqueVertsDict[v2];
                indices[indicesCount++] = i0;
                indices[indicesCount++] = i1;
                indices[indicesCount++] = i2;
            }
        }

        // The dictionary values are dense indices from 0 to vertsCount - 1, so every vertex slot
        // is filled.
        Vector3[] vertices = new Vector3[vertsCount];
        foreach(KeyValuePair<Vector3, int> kvp in uniqueVertsDict)
        {
            vertices[kvp.Value] = kvp.Key;
        }

        Mesh proxyMesh = new Mesh();
        proxyMesh.vertices = vertices;
        proxyMesh.triangles = indices;
        proxyMesh.RecalculateBounds();

        return proxyMesh;
    }

    /// <summary>
    /// Adds mesh colliders to the body proxy and to each existing wheel proxy, but only when the
    /// body proxy exists and has no collider yet, so repeated calls do not stack colliders.
    /// </summary>
    public void AddDepthProxyMeshColliders()
    {
        if (BodyDepthProxy != null && BodyDepthProxy.GetComponent<MeshCollider>() == null)
        {
            BodyDepthProxy.AddComponent<MeshCollider>();
            for (int i = 0; i < CarWheel.Count; ++i)
            {
                if (WheelDepthProxies[i] != null)
                    WheelDepthProxies[i].AddComponent<MeshCollider>();
            }
        }
    }

    /// <summary>
    /// Removes any mesh colliders from the proxies and does nothing where none exist.
    /// </summary>
    public void RemoveDepthProxyMeshColliders()
    {
        if (BodyDepthProxy != null)
        {
            MeshCollider col = BodyDepthProxy.GetComponent<MeshCollider>();
            if (col != null)
                Destroy(col);
        }

        if (WheelDepthProxies != null)
        {
            for (int i = 0; i < CarWheel.Count; ++i)
            {
                if (WheelDepthProxies[i] != null)
                {
                    MeshCollider col = WheelDepthProxies[i].GetComponent<MeshCollider>();
                    if (col != null)
                        Destroy(col);
                }
            }
        }
    }

    /// <summary>
    /// Only the body proxy needs copying, because it hangs under the car root rather than under the
    /// visual body; the wheel proxies are children of the wheel meshes and follow them.
    /// </summary>
    public void UpdateDepthProxies()
    {
        if (BodyDepthProxy != null)
        {
            BodyDepthProxy.transform.position = VisualBodyTransform.position;
            BodyDepthProxy.transform.rotation = VisualBodyTransform.rotation;
        }
    }

    /// <summary>
    /// Destroys the generated meshes as well as the proxy objects, since meshes created at runtime
    /// are not freed together with the objects that use them.
    /// </summary>
    private void DestroyDepthProxies()
    {
        if (BodyDepthProxyMesh != null)
            BodyDepthProxyMesh.DestroyASAP();
        
        if (BodyDepthProxy != null)
            BodyDepthProxy.DestroyASAP();

        if (WheelDepthProxyMesh != null)
            WheelDepthProxyMesh.DestroyASAP();

        if (WheelDepthProxies != null)
        {
            for (int i = 0; i < CarWheel.Count; ++i)
                WheelDepthProxies[i].DestroyASAP();
        }
    }

    public void SetPhysics(CarPhysics physics)
    {
        Physics = physics;
    }

    /// <summary>
    /// Does nothing when the LOD is unchanged. Otherwise it re-applies the current variant, if
    /// there is one, so the mesh pieces and materials match the new LOD.
    /// </summary>
    public void SetLod(int lod)
    {
        if (lod == Lod)
            return;

        Lod = lod;

        if (Variant != null)
            ApplyVariant();
    }

    public void SetCarResources(CarResources car_resources)
    {
        m_car_resources = car_resources;
    }

    /// <summary>
    /// Resolves the decal texture for the variant: from the loaded CarResources when it already
    /// holds that decal, otherwise loaded by model and decal name, or null when the variant has no
    /// decal. It then stores both the variant and the texture and applies them.
    /// </summary>
    public void ApplyVariant(CarVariant variant)
    {
        Texture2D decalTexture = null;
        if (!string.IsNullOrEmpty(variant.DecalAlbedo))
        {
            if (m_car_resources != null && m_car_resources.HasDecalLoaded(variant.DecalAlbedo))
            {
                decalTexture = m_car_resources.DecalTexture;
            }
            else
            {
                decalTexture = CarResources.LoadDecalTexture(variant.ModelName, variant.DecalAlbedo);
            }
        }

        Variant = variant;
        DecalTexture = decalTexture;
        ApplyVariant();
    }

    /// <summary>
    /// Applies Variant at the current Lod. The mesh variants go first because they refresh
    /// ActiveBodyDetailMaterials, which the window loop reads. Paint follows, then windows,
    /// calipers and wheel tints, and finally the physics wheel offsets, after which the wheel
    /// meshes are placed again.
    /// </summary>
    private void ApplyVariant()
    {
        ApplyMeshVariants(Variant, Lod);

        // The default paint always gets a fresh, empty set of overrides; each region paint uses
        // the variant's overrides and is skipped unless those override it.
        ApplyPaintProperties(Variant, Variant.DefaultMaterialProperties, Variant.DefaultColorProperties, new CarVariant.PaintPropertyOverrides(), DefaultPaintMaterial);
        ApplyPaintProperties(Variant, Variant.DoorMaterialProperties, Variant.DoorColorProperties, Variant.DoorPropertyOverrides, DoorPaintMaterial);
        ApplyPaintProperties(Variant, Variant.WingMirrorMaterialProperties, Variant.WingMirrorColorProperties, Variant.WingMirrorPropertyOverrides, WingMirrorPaintMaterial);
        ApplyPaintProperties(Variant, Variant.SkirtsMaterialProperties, Variant.SkirtsColorProperties, Variant.SkirtPropertyOverrides, SkirtPaintMaterial);
        ApplyPaintProperties(Variant, Variant.BootMaterialProperties, Variant.BootColorProperties, Variant.BootPropertyOverrides, BootPaintMaterial);
        ApplyPaintProperties(Variant, Variant.BonnetMaterialProperties, Variant.BonnetColorProperties, Variant.BonnetPropertyOverrides, BonnetPaintMaterial);
        ApplyPaintProperties(Variant, Variant.RoofMaterialProperties, Variant.RoofColorProperties, Variant.RoofPropertyOverrides, RoofPaintMaterial);
        ApplyPaintProperties(Variant, Variant.SpoilerMaterialProperties, Variant.SpoilerColorProperties, Variant.SpoilerPropertyOverrides, SpoilerPaintMaterial);
        ApplyPaintProperties(Variant, Variant.FrontBumperMaterialProperties, Variant.FrontBumperColorProperties, Variant.FrontBumperPropertyOverrides, FrontBumperPaintMaterial);
        ApplyPaintProperties(Variant, Variant.RearBumperMaterialProperties, Variant.RearBumperColorProperties, Variant.RearBumperPropertyOverrides, RearBumperPaintMaterial);
        ApplyPaintProperties(Variant, Variant.FrontWingMaterialProperties, Variant.FrontWingColorProperties, Variant.FrontWingPropertyOverrides, FrontWingPaintMaterial);
        ApplyPaintProperties(Variant, Variant.RearWingMaterialProperties, Variant.RearWingColorProperties, Variant.RearWingPropertyOverrides, RearWingPaintMaterial);

        foreach (Material mat in ActiveBodyDetailMaterials)
        {
            eShaderType shaderType = GetDetailShaderType(mat);
            switch (shaderType)
            {
                case eShaderType.WINDOW:
                    {
                        ApplyDecalProperties(Variant, false, mat);
                        Vector4 specCol0 = ShaderConsts.ToLinear(Variant.WindowBaseColors.SpecColor);
                        Vector4 diffCol0 = EstimatedShaderDiffuseColour(Variant.WindowBaseColors);
                        mat.SetColor("_DiffuseColor0", diffCol0);
                        mat.SetColor("_SpecColor0", specCol0);
                        mat.SetFloat("_Roughness", Variant.WindowBaseColors.Roughness);

                        Vector4 specCol1 = ShaderConsts.ToLinear(Variant.WindowColors1.SpecColor);
                        Vector4 specCol2 = ShaderConsts.ToLinear(Variant.WindowColors2.SpecColor);
                        Vector4 specCol3 = ShaderConsts.ToLinear(Variant.WindowColors3.SpecColor);
                        Vector4 diffCol1 = EstimatedShaderDiffuseColour(Variant.WindowColors1);
                        Vector4 diffCol2 = EstimatedShaderDiffuseColour(Variant.WindowColors2);
                        Vector4 diffCol3 = EstimatedShaderDiffuseColour(Variant.WindowColors3);

                        // Assigning a Vector3 to a Vector4 sets w to 0; only xyz carry the three
                        // roughnesses.
                        Vector4 roughnesses = new Vector3(Variant.WindowColors1.Roughness, Variant.WindowColors2.Roughness, Variant.WindowColors3.Roughness);

                        // The window tint layers are either all fully on or all fully off.
                        Vector3 opacities = Variant.EnableWindowColors ? Vector3.one : Vector3.zero;

                        ApplyTripleTintProperties(mat, Variant.WindowTripleColors, diffCol1, diffCol2, diffCol3, specCol1, specCol2, specCol3, roughnesses, opacities);
                        ApplyTripleTintProperties(mat, Variant.WindowTripleColors, diffCol1, diffCol2, diffCol3, specCol1, specCol2, specCol3, roughnesses, opacities);
                        ApplyTripleTintProperties(mat, Variant.WindowTripleColors, diffCol1, diffCol2, diffCol3, specCol1, specCol2, specCol3, roughnesses, opacities);
                    }
                    break;
            }
        }

        if (BrakeCaliperMaterial != null)
        {
            ApplyBrakeCaliperProperties(Variant, BrakeCaliperMaterial);
        }

        // Having a variable for this isn't really needed any more, but keeping it in case we want to generalise the functions below and not just set the wheelRoughness to 1 forever more
        Vector3 wheelOpacities = Vector3.one;

        Vector4 frontWheelSpecCol1 = ShaderConsts.ToLinear(Variant.FrontWheelColors1.SpecColor);
        Vector4 frontWheelSpecCol2 = ShaderConsts.ToLinear(Variant.FrontWheelColors2.SpecColor);
        Vector4 frontWheelSpecCol3 = ShaderConsts.ToLinear(Variant.FrontWheelColors3.SpecColor);
        Vector4 frontWheelDiffCol1 = EstimatedShaderDiffuseColour(Variant.FrontWheelColors1);
        Vector4 frontWheelDiffCol2 = EstimatedShaderDiffuseColour(Variant.FrontWheelColors2);
        Vector4 frontWheelDiffCol3 = EstimatedShaderDiffuseColour(Variant.FrontWheelColors3);

        Vector4 frontWheelRoughnesses = new Vector3(Variant.FrontWheelColors1.Roughness, Variant.FrontWheelColors2.Roughness, Variant.FrontWheelColors3.Roughness);

        ApplyTripleTintProperties(FrontWheelMaterial, Variant.FrontWheelTripleColors, frontWheelDiffCol1, frontWheelDiffCol2, frontWheelDiffCol3, frontWheelSpecCol1, frontWheelSpecCol2, frontWheelSpecCol3, frontWheelRoughnesses, wheelOpacities);
        ApplyTripleTintProperties(FrontWheelSpokesMaterial, Variant.FrontWheelTripleColors, frontWheelDiffCol1, frontWheelDiffCol2, frontWheelDiffCol3, frontWheelSpecCol1, frontWheelSpecCol2, frontWheelSpecCol3, frontWheelRoughnesses, wheelOpacities);
        ApplyTripleTintProperties(FrontWheelSpokesBlurredMaterial, Variant.FrontWheelTripleColors, frontWheelDiffCol1, frontWheelDiffCol2, frontWheelDiffCol3, frontWheelSpecCol1, frontWheelSpecCol2, frontWheelSpecCol3, frontWheelRoughnesses, wheelOpacities);

        Vector4 rearWheelSpecCol1 = ShaderConsts.ToLinear(Variant.RearWheelColors1.SpecColor);
        Vector4 rearWheelSpecCol2 = ShaderConsts.ToLinear(Variant.RearWheelColors2.SpecColor);
        Vector4 rearWheelSpecCol3 = ShaderConsts.ToLinear(Variant.RearWheelColors3.SpecColor);
        Vector4 rearWheelDiffCol1 = EstimatedShaderDiffuseColour(Variant.RearWheelColors1);
        Vector4 rearWheelDiffCol2 = EstimatedShaderDiffuseColour(Variant.RearWheelColors2);
        Vector4 rearWheelDiffCol3 = EstimatedShaderDiffuseColour(Variant.RearWheelColors3);

        Vector4 rearWheelRoughnesses = new Vector3(Variant.RearWheelColors1.Roughness, Variant.RearWheelColors2.Roughness, Variant.RearWheelColors3.Roughness);

        // The rear wheels reuse the front colours and the front triple-colour flag unless the
        // variant asks for separate wheel colours.
        bool wheelTripleCols = Variant.SeparateWheelColors ? Variant.RearWheelTripleColors : Variant.FrontWheelTripleColors;
        Vector4 wheelDiffCol1 = Variant.SeparateWheelColors ? rearWheelDiffCol1 : frontWheelDiffCol1;
        Vector4 wheelDiffCol2 = Variant.SeparateWheelColors ? rearWheelDiffCol2 : frontWheelDiffCol2;
        Vector4 wheelDiffCol3 = Variant.SeparateWheelColors ? rearWheelDiffCol3 : frontWheelDiffCol3;
        Vector4 wheelSpecCol1 = Variant.SeparateWheelColors ? rearWheelSpecCol1 : frontWheelSpecCol1;
        Vector4 wheelSpecCol2 = Variant.SeparateWheelColors ? rearWheelSpecCol2 : frontWheelSpecCol2;
        Vector4 wheelSpecCol3 = Variant.SeparateWheelColors ? rearWheelSpecCol3 : frontWheelSpecCol3;
        Vector3 wheelRoughnesses = Variant.SeparateWheelColors ? rearWheelRoughnesses : frontWheelRoughnesses;
        ApplyTripleTintProperties(RearWheelMaterial, wheelTripleCols, wheelDiffCol1, wheelDiffCol2, wheelDiffCol3, wheelSpecCol1, wheelSpecCol2, wheelSpecCol3, wheelRoughnesses, wheelOpacities);
        ApplyTripleTintProperties(RearWheelSpokesMaterial, wheelTripleCols, wheelDiffCol1, wheelDiffCol2, wheelDiffCol3, wheelSpecCol1, wheelSpecCol2, wheelSpecCol3, wheelRoughnesses, wheelOpacities);
        ApplyTripleTintProperties(RearWheelSpokesBlurredMaterial, wheelTripleCols, wheelDiffCol1, wheelDiffCol2, wheelDiffCol3, wheelSpecCol1, wheelSpecCol2, wheelSpecCol3, wheelRoughnesses, wheelOpacities);

        // Physics must have been set through SetPhysics by this point.
        Physics.SetWheelOffsets(Variant.FrontWheelOffsets, Variant.RearWheelOffsets);
        FrontWheelCamber = Variant.FrontWheelCamber;
        RearWheelCamber = Variant.RearWheelCamber;

        // Update the wheel mesh locations now that the offsets have been applied to the colliders
        UpdateVisualWheels(Physics.WheelColliders, Variant.SteerAngle, 0.0f, 0.0f);
    }

    /// <summary>
    /// Writes three tint layers to a wheel or window material. When tripleCols is false, colour 1
    /// and roughness 1 are copied into all three layers. Null materials are ignored.
    /// </summary>
    private void ApplyTripleTintProperties(Material mat, bool tripleCols, Color diffCol1, Color diffCol2, Color diffCol3, Color specCol1, Color specCol2, Color specCol3, Vector3 roughnesses, Vector3 opacities)
    {
        if (mat != null)
        {
            if (tripleCols)
            {
                mat.SetColor("_DiffuseColor1", diffCol1);
                mat.SetColor("_DiffuseColor2", diffCol2);
                mat.SetColor("_DiffuseColor3", diffCol3);
                mat.SetColor("_SpecColor1", specCol1);
                mat.SetColor("_SpecColor2", specCol2);
                mat.SetColor("_SpecColor3", specCol3);
                mat.SetVector("_ColorRoughnesses", roughnesses);
            }
            else
            {
                mat.SetColor("_DiffuseColor1", diffCol1);
                mat.SetColor("_DiffuseColor2", diffCol1);
                mat.SetColor("_DiffuseColor3", diffCol1);
                mat.SetColor("_SpecColor1", specCol1);
                mat.SetColor("_SpecColor2", specCol1);
                mat.SetColor("_SpecColor3", specCol1);
                mat.SetVector("_ColorRoughnesses", new Vector3(roughnesses.x, roughnesses.x, roughnesses.x));
            }
            mat.SetVector("_ColorOpacities", opacities);
        }
    }

    /// <summary>
    /// Writes finish and colour to one paint clone. The default paint always takes the given
    /// properties. A region paint is skipped unless it overrides the material, and it then falls
    /// back to the default finish or colours unless CustomFinish or CustomColors is set. For the
    /// three handled finishes, exactly one of the metallic, gloss and carbon fibre keywords ends up
    /// on.
    /// </summary>
    private void ApplyPaintProperties(CarVariant variant, CarPaintLibrary.PaintMaterialProperties materialProperties, CarPaintLibrary.PaintColorProperties colorProperties, CarVariant.PaintPropertyOverrides propertyOverrides, Material mat)
    {
        if (mat == null)
            return;

        bool isDefaultMaterial = (mat == DefaultPaintMaterial);
        if (!isDefaultMaterial && !propertyOverrides.OverrideMaterial())
            return;

        ApplyDecalProperties(variant, propertyOverrides.NoDecals, mat);

        if (!isDefaultMaterial && !propertyOverrides.CustomFinish)
            materialProperties = variant.DefaultMaterialProperties;

        switch (materialProperties.BodyMaterial)
        {
            case CarPaintLibrary.eBodyMaterial.METALLIC:
                mat.EnableKeyword("METALLIC_PAINT");
                mat.DisableKeyword("GLOSS_PAINT");
                mat.DisableKeyword("CARBON_FIBRE");
                break;

            case CarPaintLibrary.eBodyMaterial.GLOSS:
                mat.DisableKeyword("METALLIC_PAINT");
                mat.EnableKeyword("GLOSS_PAINT");
                mat.DisableKeyword("CARBON_FIBRE");
                break;

            case CarPaintLibrary.eBodyMaterial.CARBON_FIBRE:
                mat.DisableKeyword("METALLIC_PAINT");
                mat.DisableKeyword("GLOSS_PAINT");
                mat.EnableKeyword("CARBON_FIBRE");
                break;
        }

        mat.SetFloat("_PaintRoughness", materialProperties.PaintRoughness);
        mat.SetFloat("_ClearCoatRoughness", materialProperties.ClearCoatRoughness);
        mat.SetFloat("_ClearCoatReflectionRoughness", materialProperties.ClearCoatReflectionRoughness);

        if (!isDefaultMaterial && !propertyOverrides.CustomColors)
            colorProperties = variant.DefaultColorProperties;

        CarPaintLibrary.PaintColorProperties.ShaderColourVectors shaderVecs = colorProperties.GetShaderColourVectors(materialProperties.BodyMaterial);
        mat.SetColor("_PaintDiffuseColorF0", shaderVecs.PaintDiffuseColorF0);
        mat.SetColor("_PaintDiffuseColorF90", shaderVecs.PaintDiffuseColorF90);
        mat.SetFloat("_PaintDiffuseFresnelPower", colorProperties.PaintDiffuseFresnelPower);
        mat.SetColor("_PaintSpecColorF0", shaderVecs.PaintSpecColorF0);
        mat.SetColor("_PaintSpecColorF90", shaderVecs.PaintSpecColorF90);
        mat.SetFloat("_PaintSpecFresnelPower", colorProperties.PaintSpecFresnelPower);
        mat.SetFloat("_FlakeNoiseScale", colorProperties.FlakeNoiseScale);
        mat.SetFloat("_NormalMapScale", colorProperties.NormalMapScale);
        mat.SetColor("_ClearCoatSpecColor", shaderVecs.ClearCoatSpecColor);
    }

    /// <summary>
    /// Approximates a paint's overall colour by evaluating its Fresnel terms at a fixed 0.5. For
    /// example, a diffuse Fresnel power of 2 gives 0.25, a quarter of the way from the F0 colour to
    /// the F90 colour. The specular term is added only for metallic paint, and the clear coat
    /// colour is always added.
    /// </summary>
    public static Vector4 EstimatedShaderPaintDiffuseColour(CarPaintLibrary.PaintColorProperties properties, CarPaintLibrary.eBodyMaterial material_type)
    {
        CarPaintLibrary.PaintColorProperties.ShaderColourVectors shaderVecs = properties.GetShaderColourVectors(material_type);

        const float perpFresnel = 0.5f; // Assume the light direction is aligned parallel to the surface normal, so that we can use a single Fresnel value for both colours (similar to cubemap averaging).
        float paintDiffFresnel = Mathf.Pow(perpFresnel, properties.PaintDiffuseFresnelPower);
        Vector4 paintDiffuseCol = Vector4.LerpUnclamped(shaderVecs.PaintDiffuseColorF0, shaderVecs.PaintDiffuseColorF90, paintDiffFresnel);

        Vector4 paintSpecCol;
        if (material_type == CarPaintLibrary.eBodyMaterial.METALLIC)
        {
            float paintSpecFresnel = Mathf.Pow(perpFresnel, properties.PaintSpecFresnelPower);
            paintSpecCol = Vector4.LerpUnclamped(shaderVecs.PaintSpecColorF0, shaderVecs.PaintSpecColorF90, paintSpecFresnel);
        }
        else
        {
            paintSpecCol = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
        }

        return paintDiffuseCol + paintSpecCol + shaderVecs.ClearCoatSpecColor;
    }

    /// <summary>
    /// Converts the diffuse and specular colours to linear space and passes both through
    /// ShaderConsts.EnergyConserve to get the diffuse value the shaders receive.
    /// </summary>
    public static Vector4 EstimatedShaderDiffuseColour(CarPaintLibrary.ColorProperties properties)
    {
        Color diffuse = ShaderConsts.ToLinear(properties.DiffuseColor);
        Color spec = ShaderConsts.ToLinear(properties.SpecColor);
        return ShaderConsts.EnergyConserve(diffuse, spec);
    }

    /// <summary>
    /// Picks one decal keyword, quad tint or simple, or none when the variant has no decal albedo
    /// or noDecals is set; the other decal properties are written either way. The texture comes
    /// from DecalTexture, so the public ApplyVariant must have set it first.
    /// </summary>
    private void ApplyDecalProperties(CarVariant variant, bool noDecals, Material mat)
    {
        string decalKeyword = string.Empty;
        if (!string.IsNullOrEmpty(variant.DecalAlbedo) && !noDecals)
        {
            if (variant.DecalQuadTint)
                decalKeyword = "DECALS_QUAD_TINT";
            else
                decalKeyword = "DECALS_SIMPLE";
        }

        for (int i = 0; i < DecalKeywords.Length; ++i)
        {
            if (decalKeyword == DecalKeywords[i])
                mat.EnableKeyword(DecalKeywords[i]);
            else
                mat.DisableKeyword(DecalKeywords[i]);
        }

        mat.SetTexture("_Decals", DecalTexture);
        mat.SetVector("_DecalRoughnesses", new Vector4(variant.DecalQuadTint1.Roughness, variant.DecalQuadTint2.Roughness, variant.DecalQuadTint3.Roughness, variant.DecalQuadTint4.Roughness));
        mat.SetVector("_DecalOpacities", variant.DecalOpacities);

        Vector4 specCol1 = ShaderConsts.ToLinear(variant.DecalQuadTint1.SpecColor);
        Vector4 specCol2 = ShaderConsts.ToLinear(variant.DecalQuadTint2.SpecColor);
        Vector4 specCol3 = ShaderConsts.ToLinear(variant.DecalQuadTint3.SpecColor);
        Vector4 specCol4 = ShaderConsts.ToLinear(variant.DecalQuadTint4.SpecColor);
        Vector4 diffCol1 = EstimatedShaderDiffuseColour(variant.DecalQuadTint1);
        Vector4 diffCol2 = EstimatedShaderDiffuseColour(variant.DecalQuadTint2);
        Vector4 diffCol3 = EstimatedShaderDiffuseColour(variant.DecalQuadTint3);
        Vector4 diffCol4 = EstimatedShaderDiffuseColour(variant.DecalQuadTint4);

        mat.SetColor("_DecalDiffuse1", diffCol1);
        mat.SetColor("_DecalDiffuse2", diffCol2);
        mat.SetColor("_DecalDiffuse3", diffCol3);
        mat.SetColor("_DecalDiffuse4", diffCol4);
        mat.SetColor("_DecalSpec1", specCol1);
        mat.SetColor("_DecalSpec2", specCol2);
        mat.SetColor("_DecalSpec3", specCol3);
        mat.SetColor("_DecalSpec4", specCol4);
    }

    /// <summary>
    /// Calipers always use the quad-tint decal path, with all four tints fully opaque and coloured
    /// from the variant's caliper tints.
    /// </summary>
    private void ApplyBrakeCaliperProperties(CarVariant variant, Material mat)
    {
        string decalKeyword = "DECALS_QUAD_TINT";

        for (int i = 0; i < DecalKeywords.Length; ++i)
        {
            if (decalKeyword == DecalKeywords[i])
                mat.EnableKeyword(DecalKeywords[i]);
            else
                mat.DisableKeyword(DecalKeywords[i]);
        }

        mat.SetVector("_DecalRoughnesses", new Vector4(variant.BrakeCaliperQuadTint1.Roughness, variant.BrakeCaliperQuadTint2.Roughness, variant.BrakeCaliperQuadTint3.Roughness, variant.BrakeCaliperQuadTint4.Roughness));
        mat.SetVector("_DecalOpacities", Vector4.one);

        Vector4 specCol1 = ShaderConsts.ToLinear(variant.BrakeCaliperQuadTint1.SpecColor);
        Vector4 specCol2 = ShaderConsts.ToLinear(variant.BrakeCaliperQuadTint2.SpecColor);
        Vector4 specCol3 = ShaderConsts.ToLinear(variant.BrakeCaliperQuadTint3.SpecColor);
        Vector4 specCol4 = ShaderConsts.ToLinear(variant.BrakeCaliperQuadTint4.SpecColor);
        Vector4 diffCol1 = EstimatedShaderDiffuseColour(variant.BrakeCaliperQuadTint1);
        Vector4 diffCol2 = EstimatedShaderDiffuseColour(variant.BrakeCaliperQuadTint2);
        Vector4 diffCol3 = EstimatedShaderDiffuseColour(variant.BrakeCaliperQuadTint3);
        Vector4 diffCol4 = EstimatedShaderDiffuseColour(variant.BrakeCaliperQuadTint4);

        mat.SetColor("_DecalDiffuse1", diffCol1);
        mat.SetColor("_DecalDiffuse2", diffCol2);
        mat.SetColor("_DecalDiffuse3", diffCol3);
        mat.SetColor("_DecalDiffuse4", diffCol4);
        mat.SetColor("_DecalSpec1", specCol1);
        mat.SetColor("_DecalSpec2", specCol2);
        mat.SetColor("_DecalSpec3", specCol3);
        mat.SetColor("_DecalSpec4", specCol4);
    }

    /// <summary>
    /// Shows the chosen LOD group with the variant's pieces and hides the other groups. The body
    /// falls back to the nearest lower LOD that exists, but the wheels get the requested lod
    /// unchanged. Active meshes and materials are then collected again for the new set of visible
    /// pieces.
    /// </summary>
    private void ApplyMeshVariants(CarVariant variant, int lod)
    {
        int fixedLod = FixMeshLod(lod);
        if (fixedLod != lod)
        {
            Warn("Car {0} doesn't have LOD{1}, using LOD{2} instead", name.Quote(), lod, fixedLod);
        }

        ApplyMeshVariants(Lod0MeshVariants, variant, fixedLod == 0);
        ApplyMeshVariants(Lod1MeshVariants, variant, fixedLod == 1);
        ApplyMeshVariants(Lod2MeshVariants, variant, fixedLod == 2);

        // Need to update the wheel lods directly, since they aren't children of the LOD mesh parent objects
        SetWheelLods(lod);

        FindActiveMeshesAndMaterials();
    }

    /// <summary>
    /// Walks down from the requested LOD until it finds one with a Parent object; LOD 0 is always
    /// accepted. For example, 2 with no Lod2 parent but a Lod1 parent returns 1.
    /// </summary>
    private int FixMeshLod(int lod)
    {
        if (lod == 0)
            return 0;

        if ((lod == 1 && Lod1MeshVariants.Parent != null) ||
            (lod == 2 && Lod2MeshVariants.Parent != null))
            return lod;

        return FixMeshLod(lod - 1);
    }

    /// <summary>
    /// Sets the group's Parent active or inactive to match activeLod. For the active group only, it
    /// selects each part and gives it either the default paint or its region paint, when the
    /// variant overrides that region.
    /// </summary>
    private void ApplyMeshVariants(LodMeshVariants lodMeshVariants, CarVariant variant, bool activeLod)
    {
        if (lodMeshVariants.Parent != null)
            lodMeshVariants.Parent.SetActive(activeLod);

        if (activeLod)
        {
            ApplyMeshVariant(variant.BaseMesh, lodMeshVariants.Bases, DefaultPaintMaterial);
            ApplyMeshVariant(variant.BadgesMesh, lodMeshVariants.Badges, DefaultPaintMaterial);
            ApplyMeshVariant(variant.DoorsMesh, lodMeshVariants.Doors, variant.DoorPropertyOverrides.OverrideMaterial() ? DoorPaintMaterial : DefaultPaintMaterial);
            ApplyMeshVariant(variant.WingMirrorMesh, lodMeshVariants.WingMirrors, variant.WingMirrorPropertyOverrides.OverrideMaterial() ? WingMirrorPaintMaterial : DefaultPaintMaterial);
            ApplyMeshVariant(variant.SkirtsMesh, lodMeshVariants.Skirts, variant.SkirtPropertyOverrides.OverrideMaterial() ? SkirtPaintMaterial : DefaultPaintMaterial);
            ApplyMeshVariant(variant.BootMesh, lodMeshVariants.Boots, variant.BootPropertyOverrides.OverrideMaterial() ? BootPaintMaterial : DefaultPaintMaterial);
            ApplyMeshVariant(variant.BonnetMesh, lodMeshVariants.Bonnets, variant.BonnetPropertyOverrides.OverrideMaterial() ? BonnetPaintMaterial : DefaultPaintMaterial);
            ApplyMeshVariant(variant.RoofMesh, lodMeshVariants.Roofs, variant.RoofPropertyOverrides.OverrideMaterial() ? RoofPaintMaterial : DefaultPaintMaterial);
            ApplyMeshVariant(variant.SpoilerMesh, lodMeshVariants.Spoilers, variant.SpoilerPropertyOverrides.OverrideMaterial() ? SpoilerPaintMaterial : DefaultPaintMaterial);
            ApplyMeshVariant(variant.FrontBumperMesh, lodMeshVariants.FrontBumpers, variant.FrontBumperPropertyOverrides.OverrideMaterial() ? FrontBumperPaintMaterial : DefaultPaintMaterial);
            ApplyMeshVariant(variant.RearBumperMesh, lodMeshVariants.RearBumpers, variant.RearBumperPropertyOverrides.OverrideMaterial() ? RearBumperPaintMaterial : DefaultPaintMaterial);
            ApplyMeshVariant(variant.FrontWingMesh, lodMeshVariants.FrontWings, variant.FrontWingPropertyOverrides.OverrideMaterial() ? FrontWingPaintMaterial : DefaultPaintMaterial);
            ApplyMeshVariant(variant.RearWingsMesh, lodMeshVariants.RearWings, variant.RearWingPropertyOverrides.OverrideMaterial() ? RearWingPaintMaterial : DefaultPaintMaterial);
        }
    }

    /// <summary>
    /// Enables only the variant object whose name equals meshName, disables the rest, and puts
    /// paintMaterial into every Car Paint slot of the enabled one. An empty meshName selects the
    /// first entry's name. A null paint material is logged and leaves every object as it was.
    /// </summary>
    private void ApplyMeshVariant(string meshName, List<GameObject> variants, Material paintMaterial)
    {
        if (meshName == string.Empty && variants.Count > 0 && variants[0] != null)
             meshName = variants[0].name;

        if (paintMaterial == null)
        {
            Error(this, "Null paint material specified for {0}", meshName.Quote());
            return;
        }

        foreach (GameObject variant in variants)
        {
            if (variant == null)
                continue;

            bool enabled = (variant.name == meshName);
            variant.SetActive(enabled);
            if (enabled)
            {
                MeshRenderer renderer = variant.GetComponent<MeshRenderer>();
                // The enabled object must have a MeshRenderer.
                Material[] mats = renderer.sharedMaterials;
                for (int i = mats.Length, j = 0; j < i; ++j)
                {
                    Material mat = mats[j];
                    if (mat == null)
                    {
                        Warn(renderer, "Null material at index {0} for {1}", j, ValueUtils.ToString(renderer));
                        continue;
                    }

                    if (mat.shader.name.Contains("Car Paint"))
                    {
                        Info(renderer, "Setting paint material on {0}", renderer.Path().Quote());
                        mats[j] = paintMaterial;
                    }
                }
                // Written back because sharedMaterials hands out a copy of the array.
                renderer.sharedMaterials = mats;
            }
        }
    }

    /// <summary>
    /// Returns the first matching type in this fixed order: TYRE, WHEEL, BADGE, LIGHT, LIGHT_GLASS,
    /// WINDOW, CARBON_FIBRE, BRAKE_CALIPER. A material with none of these keywords is DEFAULT.
    /// </summary>
    public static eShaderType GetDetailShaderType(Material mat)
    {
        eShaderType type = eShaderType.DEFAULT;
        if (mat.IsKeywordEnabled("TYRE"))
            type = eShaderType.TYRE;
        else if (mat.IsKeywordEnabled("WHEEL"))
            type = eShaderType.WHEEL;
        else if (mat.IsKeywordEnabled("BADGE"))
            type = eShaderType.BADGE;
        else if (mat.IsKeywordEnabled("LIGHT"))
            type = eShaderType.LIGHT;
        else if (mat.IsKeywordEnabled("LIGHT_GLASS"))
            type = eShaderType.LIGHT_GLASS;
        else if (mat.IsKeywordEnabled("WINDOW"))
            type = eShaderType.WINDOW;
        else if (mat.IsKeywordEnabled("CARBON_FIBRE"))
            type = eShaderType.CARBON_FIBRE;
        else if (mat.IsKeywordEnabled("BRAKE_CALIPER"))
            type = eShaderType.BRAKE_CALIPER;

        return type;
    }

    /// <summary>
    /// Creates one particle system per floor material type for each rear wheel, attached
    /// wheelRadius below the wheel centre and started with zero emission. The type indexes the
    /// eight-slot arrays directly, so it must be below 8; a type listed twice keeps its first
    /// system.
    /// </summary>
    public void CreateParticleSystems(GlobalCarParams globalParams, float wheelRadius)
    {
        WheelParticlesLeft = new ParticleSystem[8];
        WheelParticlesRight = new ParticleSystem[8];

        foreach (FloorMaterial mat in globalParams.FloorMaterials)
        {
            int matIdx = (int)mat.Type;
            if (mat.ParticleSystem != null && WheelParticlesLeft[matIdx] == null && WheelParticlesRight[matIdx] == null)
            {
                WheelParticlesLeft[matIdx] = Instantiate(mat.ParticleSystem).GetComponent<ParticleSystem>();
                WheelParticlesLeft[matIdx].transform.parent = WheelMeshes[CarWheel.RearLeft].transform;
                WheelParticlesLeft[matIdx].transform.localPosition = new Vector3(0.0f, -wheelRadius, 0.0f);

                WheelParticlesLeft[matIdx].Clear();
                SetParticleEmissionRate(WheelParticlesLeft[matIdx], 0.0f);

                WheelParticlesRight[matIdx] = Instantiate(mat.ParticleSystem).GetComponent<ParticleSystem>();
                WheelParticlesRight[matIdx].transform.parent = WheelMeshes[CarWheel.RearRight].transform;
                WheelParticlesRight[matIdx].transform.localPosition = new Vector3(0.0f, -wheelRadius, 0.0f);

                WheelParticlesRight[matIdx].Clear();
                SetParticleEmissionRate(WheelParticlesRight[matIdx], 0.0f);
            }
        }
    }

    /// <summary>
    /// Only the two rear wheels have particles, and other wheel indices are ignored. The matching
    /// floor type gets emissionRate and every other type gets 0, so at most one system emits per
    /// wheel.
    /// </summary>
    public void UpdateParticleSystems(int wheel, eFloorMaterial mat, float emissionRate)
    {
        if (wheel == CarWheel.RearLeft)
        {
            UpdateParticleSystems(WheelParticlesLeft, mat, emissionRate);
        }
        else if (wheel == CarWheel.RearRight)
        {
            UpdateParticleSystems(WheelParticlesRight, mat, emissionRate);
        }
    }

    private void UpdateParticleSystems(ParticleSystem[] ps, eFloorMaterial mat, float emissionRate)
    {
        for (int i = 0; i < 8; ++i)
        {
            float rate = (i == (int)mat) ? emissionRate : 0.0f;
            if (ps[i] != null)
                SetParticleEmissionRate(ps[i], rate);
        }
    }

    /// <summary>
    /// ParticleSystem modules are views onto the live system, so assigning through these local
    /// copies changes the system itself. Only constantMax of the rate is set.
    /// </summary>
    private void SetParticleEmissionRate(ParticleSystem ps, float rate)
    {
        ParticleSystem.EmissionModule emission = ps.emission;
        ParticleSystem.MinMaxCurve emissionRate = emission.rateOverTime;
        emissionRate.constantMax = rate;
        emission.rateOverTime = emissionRate;
    }

    /// <summary>
    /// Reports the body object's own active flag, not whether it is active in the hierarchy.
    /// </summary>
    public bool Visible()
    {
        return VisualBodyTransform.gameObject.activeSelf;
    }

    /// <summary>
    /// Shows or hides the body and every wheel object together.
    /// </summary>
    public void SetVisible(bool visible)
    {
        VisualBodyTransform.gameObject.SetActive(visible);

        for (int i = 0; i < WheelMeshes.Length; ++i)
        {
            WheelMeshes[i].SetActive(visible);
        }
    }

    /// <summary>
    /// Clears the shader on every material of the active body renderers. The materials are edited
    /// in place, so every renderer sharing them is affected, including the shared originals when no
    /// clones exist.
    /// </summary>
    public void KillBodyShaders()
    {
        KillShaders(VisualBodyTransform.GetComponentsInChildren<MeshFilter>());
    }

    /// <summary>
    /// Does the same for the hub, sharp spoke, blurred spoke and caliper renderers of all the
    /// wheels.
    /// </summary>
    public void KillWheelShaders()
    {
        KillShaders(WheelMeshRenderers);
        KillShaders(WheelSpokeMeshRenderers);
        KillShaders(WheelSpokeBlurredMeshRenderers);
        KillShaders(BrakeCaliperMeshRenderers);
    }

    private void KillShaders(IList<MeshFilter> meshFilters)
    {
        foreach (MeshFilter meshFilter in meshFilters)
        {
            if (meshFilter != null)
                KillShaders(meshFilter.GetComponent<MeshRenderer>());
        }
    }

    private void KillShaders(IList<MeshRenderer> meshRenderers)
    {
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            KillShaders(meshRenderer);
        }
    }

    /// <summary>
    /// Null renderers and null material slots are ignored.
    /// </summary>
    private void KillShaders(MeshRenderer meshRenderer)
    {
        if (meshRenderer == null)
            return;

        Material[] mats = meshRenderer.sharedMaterials;
        foreach (Material mat in mats)
        {
            if (mat != null)
                mat.shader = null;
        }
    }

    // Debugging

    private void Info(string format, params object[] args)
    {
        // All the log helpers tag their messages with the Cars topic; the overloads that take a
        // context object pass it on to Debug.
        Debug.Log(Topic.Cars, format, args);
    }

    private void Info(UnityEngine.Object context, string format, params object[] args)
    {
        Debug.Log(Topic.Cars, context, format, args);
    }

    private void Warn(string format, params object[] args)
    {
        Debug.LogWarning(Topic.Cars, format, args);
    }

    private void Warn(UnityEngine.Object context, string format, params object[] args)
    {
        Debug.LogWarning(Topic.Cars, context, format, args);
    }

    private void Error(string format, params object[] args)
    {
        Debug.LogError(Topic.Cars, format, args);
    }

    private void Error(UnityEngine.Object context, string format, params object[] args)
    {
        Debug.LogError(Topic.Cars, context, format, args);
    }
}
