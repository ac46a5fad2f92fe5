/*
 * Marks screen rectangles as taken by UI so other input code can ask whether a point is covered.
 * Each EventBlocker adds its own overlay canvas with a GraphicRaycaster. Each Region it adds is a
 * child object with an Image and a Button, so UI raycasts stop on it even when it is drawn clear.
 * Enabled blockers sit in a shared static list, and Blocked checks the point against every listed
 * blocker's regions. Regions are placed in top-left-origin pixels but tested in bottom-left-origin
 * screen coordinates.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EventBlocker : MonoBehaviour {
    private static readonly int Layer = LayerMask.NameToLayer("UI");

    /// <summary>
    /// Holds only enabled blockers, because OnEnable adds and OnDisable removes; a disabled
    /// blocker's regions never block.
    /// </summary>
    static List<EventBlocker> Blockers = new List<EventBlocker>();

    /// <summary>
    /// Compared with PreviousDebug each frame; when it changes, every region is recoloured magenta
    /// (on) or clear (off).
    /// </summary>
    [SerializeField] bool DebugRegions;

    Canvas Canvas;
    List<Region> Regions;
    bool PreviousDebug;
    
    public static EventBlocker Create(Transform parent) {
        var node = new GameObject("Event Blocker");
        node.transform.parent = parent;
        node.layer = Layer;

        return node.AddComponent<EventBlocker>();
    }
    
    /// <summary>
    /// The position must be in bottom-left-origin screen pixels, the space the regions' cached
    /// rectangles use; it returns on the first hit.
    /// </summary>
    public static bool Blocked(Vector2 position) {
        foreach(var blocker in Blockers)
            if(blocker.PositionBlocked(position))
                return true;
        return false;
    }
    
    void Awake() {
        Canvas = gameObject.AddComponent<Canvas>();
        Canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        Canvas.sortingOrder = 99;
        
        gameObject.AddComponent<GraphicRaycaster>();

        Regions = new List<Region>();
    }

    void OnEnable() {
        Blockers.Add(this);
    }

    void OnDisable() {
        Blockers.Remove(this);
    }
    
    public Region AddRegion() {
        var region = new Region(transform);
        Regions.Add(region);
        // New regions take the current debug colour here, since Update only recolours when the
        // flag changes.
        region.SetColour(GetColour());
        return region;
    }

    public Region AddRegion(float x, float y, float width, float height) {
        var region = AddRegion();
        region.SetPosition(x, y, width, height);
        return region;
    }

    public void RemoveRegion(Region region) {
        if(region != null) {
            Regions.Remove(region);
            region.Destroy();
        }
    }

    bool PositionBlocked(Vector2 position) {
        foreach(var region in Regions)
            if(region.Contains(position))
                return true;
        return false;
    }
    
    void Update() {
        if(DebugRegions != PreviousDebug) {
            var colour = GetColour();
            foreach(var region in Regions)
                region.SetColour(colour);
            PreviousDebug = DebugRegions;
        }
    }

    Color GetColour() {
        return DebugRegions ? Color.magenta : Color.clear;
    }

    public class Region {
        GameObject Node;
        Image Image;
        Rect ScreenRect;

        public Region(Transform parent) {
            Node = new GameObject("Region");
            Node.transform.parent = parent;
            Node.layer = Layer;

            // The Image makes the region a target for the GraphicRaycaster; a clear colour hides
            // it without taking it out of raycasts.
            Node.AddComponent<RectTransform>();
            Image = Node.AddComponent<Image>();
            Image.color = Color.clear;
            Node.AddComponent<Button>();
        }

        public Region(Transform parent, float x, float y, float width, float height) : this(parent) {
            SetPosition(x, y, width, height);
        }

        public void SetPosition(Rect rect) {
            SetPosition(rect.x, rect.y, rect.width, rect.height);
        }

        public void SetPosition(float x, float y, float width, float height) {
            var rectTT = Node.transform as RectTransform;

            rectTT.anchorMin = Vector2.zero;
            rectTT.anchorMax = Vector2.zero;

            // x and y are measured from the top-left, while the anchors sit at the parent's
            // bottom-left, so y is flipped to find the top edge. E.g. Screen.height 1080, y 100,
            // height 50: yFlip is 979, so the rect spans 929 to 979.
            var yFlip = Screen.height - 1 - y;

            rectTT.offsetMin = new Vector2(x, yFlip - height);
            rectTT.offsetMax = new Vector2(x + width, yFlip);

            var corners = new Vector3[4];
            rectTT.GetWorldCorners(corners);

            // A null camera matches the overlay canvas and gives bottom-left-origin pixels, the
            // space Contains tests in.
            var p0 = RectTransformUtility.WorldToScreenPoint(null, corners[0]);
            var p2 = RectTransformUtility.WorldToScreenPoint(null, corners[2]);

            ScreenRect = new Rect(p0.x, p0.y, p2.x - p0.x, p2.y - p0.y);
        }

        public bool Contains(Vector2 point) {
            return ScreenRect.Contains(point);
        }
        
        public void SetColour(Color colour) {
            Image.color = colour;
        }
        
        public void Destroy() {
            Object.Destroy(Node);
        }
    }
}
