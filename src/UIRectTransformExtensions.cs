/*
 * Extension methods for building and inspecting uGUI elements through a RectTransform: adding
 * children by forwarding to AddUiChild, adding Image, Text, Shadow, layout and Canvas components
 * with the defaults declared at the top, copying and comparing layout values, testing whether a
 * rect overlaps a camera's screen, and walking the rect hierarchy depth-first. Component adders
 * return the new component, and graphics get raycastTarget off so they don't catch pointer input.
 * AddTextShadows combines Walk with AddShadow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class RectTransformExtensions
{
    public static readonly Color DefaultColour = Color.white;

    /// <summary>
    /// Half-transparent black, drawn one unit right and one unit down.
    /// </summary>
    public static readonly Color DefaultShadowColour = new Color(0, 0, 0, 0.5f);
    public static readonly Vector2 DefaultShadowOffset = new Vector2(1, -1);

    public const TextAnchor DefaultAlign = TextAnchor.MiddleLeft;

    /// <summary>
    /// Shared buffer for GetWorldCorners, overwritten on each IsOnScreen call instead of allocating
    /// a new array.
    /// </summary>
    private static Vector3[] TransformCorners = new Vector3[4];

    /// <summary>
    /// A Transform's position is the world position of its pivot.
    /// </summary>
    public static Vector3 WorldPivot(this RectTransform transform)
    {
        return transform.position;
    }

    // reference: http://answers.unity3d.com/questions/1013740/ugui-how-to-detect-if-ui-element-is-off-screen.html
    public static bool IsOnScreen(this RectTransform rect, Camera camera)
    {
        rect.GetWorldCorners(TransformCorners);

        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so indices 0 and 2
        // bound the rect in screen pixels.
        var bottomLeft = camera.WorldToScreenPoint(TransformCorners[0]);
        var topRight = camera.WorldToScreenPoint(TransformCorners[2]);

        // get screen dimensions of the current camera
        var hRes = camera.pixelWidth;
        var vRes = camera.pixelHeight;

        // The rect counts as on screen if any part overlaps: with a camera 1920 pixels wide, x
        // from -50 to 20 is not wholly left of 0, so the result is true; only a rect wholly past
        // one edge gives false.
        var onScreen = !(
            // completely off one of the screen's edges
            (bottomLeft.x < 0 && topRight.x < 0) ||
            (bottomLeft.x >= hRes && topRight.x >= hRes) ||
            (bottomLeft.y < 0 && topRight.y < 0) ||
            (bottomLeft.y >= vRes && topRight.y >= vRes));

        return onScreen;
    }

    /// <summary>
    /// These properties overlap, e.g. offsets and sizeDelta both describe size, so later
    /// assignments override parts of what earlier ones set.
    /// </summary>
    public static void CopyTo(this RectTransform src, RectTransform dest)
    {
        dest.anchoredPosition = src.anchoredPosition;
        dest.anchorMax = src.anchorMax;
        dest.anchorMin = src.anchorMin;
        dest.offsetMax = src.offsetMax;
        dest.offsetMin = src.offsetMin;
        dest.pivot = src.pivot;
        dest.sizeDelta = src.sizeDelta;
    }

    public static bool SameAs(this RectTransform src, RectTransform dest)
    {
        // A null dest matches only a null src, using Unity's null check.
        if (dest == null)
            return src == null;

        return dest.anchoredPosition == src.anchoredPosition &&
               dest.anchorMax == src.anchorMax &&
               dest.anchorMin == src.anchorMin &&
               dest.offsetMax == src.offsetMax &&
               dest.offsetMin == src.offsetMin &&
               dest.pivot == src.pivot &&
               dest.sizeDelta == src.sizeDelta;
    }

    // wraps the Transform version to enable convenient chaining
    public static RectTransform AddChild(this RectTransform rect, string name)
    {
        return rect.transform.AddUiChild(name);
    }

    // wraps the Transform version to enable convenient chaining
    public static RectTransform AddChild(this RectTransform rect, string name, Vector2 offset)
    {
        return rect.transform.AddUiChild(name, offset);
    }

    // wraps the Transform version to enable convenient chaining
    public static RectTransform AddChild(this RectTransform rect, string name, Vector2 size, Vector2 position)
    {
        return rect.transform.AddUiChild(name, size, position);
    }

    // wraps the Transform version to enable convenient chaining
    public static RectTransform AddChild(this RectTransform rect, string name, Vector2 size, Vector2 position,
        Vector2 offset)
    {
        return rect.transform.AddUiChild(name, size, position, offset);
    }

    /// <summary>
    /// Forwards to the GameObject so component setup can chain from a RectTransform.
    /// </summary>
    public static TComponent AddComponent<TComponent>(this RectTransform rect) where TComponent : Component
    {
        return rect.gameObject.AddComponent<TComponent>();
    }

    public static ContentSizeFitter AddContentFitter(this RectTransform rect)
    {
        var fitter = rect.AddComponent<ContentSizeFitter>();
        // Preferred size on both axes makes the rect resize itself to its content.
        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        return fitter;
    }

    public static Image AddImage(this RectTransform rect, Color colour)
    {
        var image = rect.AddComponent<Image>();
        image.color = colour;
        // Turned off so the image doesn't intercept pointer events.
        image.raycastTarget = false;
        return image;
    }

    public static Shadow AddShadow(this RectTransform rect)
    {
        return rect.AddShadow(DefaultShadowColour, DefaultShadowOffset);
    }

    public static Shadow AddShadow(this RectTransform rect, Color colour)
    {
        return rect.AddShadow(colour, DefaultShadowOffset);
    }

    public static Shadow AddShadow(this RectTransform rect, Vector2 offset)
    {
        return rect.AddShadow(DefaultShadowColour, offset);
    }

    public static Shadow AddShadow(this RectTransform rect, Color colour, Vector2 offset)
    {
        var shadow = rect.AddComponent<Shadow>();
        shadow.effectColor = colour;
        shadow.effectDistance = offset;
        return shadow;
    }

    public static Text AddText(this RectTransform rect, TextAnchor align = DefaultAlign)
    {
        return rect.AddText(string.Empty, Fonts.Default, Fonts.DefaultSize, DefaultColour, align);
    }

    /// <summary>
    /// A call passing only a colour binds here rather than to the overload with an optional align,
    /// since C# prefers candidates that need no default arguments.
    /// </summary>
    public static Text AddText(this RectTransform rect, Color colour)
    {
        return rect.AddText(string.Empty, Fonts.Default, Fonts.DefaultSize, colour, DefaultAlign);
    }

    public static Text AddText(this RectTransform rect, Color colour, TextAnchor align = DefaultAlign)
    {
        return rect.AddText(string.Empty, Fonts.Default, Fonts.DefaultSize, colour, align);
    }

    public static Text AddText(this RectTransform rect, int fontSize, TextAnchor align = DefaultAlign)
    {
        return rect.AddText(string.Empty, Fonts.Default, fontSize, DefaultColour, align);
    }

    public static Text AddText(this RectTransform rect, int fontSize, Color colour, TextAnchor align = DefaultAlign)
    {
        return rect.AddText(string.Empty, Fonts.Default, fontSize, colour, align);
    }

    public static Text AddText(this RectTransform rect, Font font, int fontSize, Color colour, TextAnchor align)
    {
        return rect.AddText(string.Empty, font, fontSize, colour, align);
    }

    public static Text AddText(this RectTransform rect, string text, TextAnchor align = DefaultAlign)
    {
        return rect.AddText(text, Fonts.Default, Fonts.DefaultSize, DefaultColour, align);
    }

    public static Text AddText(this RectTransform rect, string text, Color colour)
    {
        return rect.AddText(text, Fonts.Default, Fonts.DefaultSize, colour, DefaultAlign);
    }

    public static Text AddText(this RectTransform rect, string text, Color colour, TextAnchor align = DefaultAlign)
    {
        return rect.AddText(text, Fonts.Default, Fonts.DefaultSize, colour, align);
    }

    public static Text AddText(this RectTransform rect, string text, int fontSize, TextAnchor align = DefaultAlign)
    {
        return rect.AddText(text, Fonts.Default, fontSize, DefaultColour, align);
    }

    public static Text AddText(this RectTransform rect, string text, int fontSize, Color colour,
        TextAnchor align = DefaultAlign)
    {
        return rect.AddText(text, Fonts.Default, fontSize, colour, align);
    }

    public static Text AddText(this RectTransform rect, string text, Font font, int fontSize, Color colour,
        TextAnchor align)
    {
        var txt = rect.AddComponent<Text>();
        txt.text = text;
        txt.font = font;
        txt.fontSize = fontSize;
        txt.alignment = align;
        txt.color = colour;
        // Overflow on both axes lets text extend past the rect instead of wrapping or being cut
        // off.
        txt.horizontalOverflow = HorizontalWrapMode.Overflow;
        txt.verticalOverflow = VerticalWrapMode.Overflow;
        txt.raycastTarget = false;
        return txt;
    }

    public static void AddTextShadows(this RectTransform rect)
    {
        rect.AddTextShadows(DefaultShadowColour, DefaultShadowOffset);
    }

    public static void AddTextShadows(this RectTransform rect, Color colour)
    {
        rect.AddTextShadows(colour, DefaultShadowOffset);
    }

    public static void AddTextShadows(this RectTransform rect, Vector2 offset)
    {
        rect.AddTextShadows(DefaultShadowColour, offset);
    }

    public static void AddTextShadows(this RectTransform rect, Color colour, Vector2 offset)
    {
        // Walk includes rect itself, and each call adds another Shadow to every Text it finds, so
        // repeated calls stack shadows.
        foreach (var child in rect.Walk())
        {
            if (child.GetComponent<Text>() != null)
            {
                child.AddShadow(colour, offset);
            }
        }
    }

    public static VerticalLayoutGroup AddVerticalGroup(this RectTransform rect, TextAnchor align = TextAnchor.MiddleCenter)
    {
        // A pivot of (0.5, 0.5) keeps the group centred while it resizes.
        return rect.AddGroup<VerticalLayoutGroup>(Vector2.one*0.5f, align);
    }

    public static VerticalLayoutGroup AddVerticalGroup(this RectTransform rect, Vector2 pivot,
        TextAnchor align = TextAnchor.MiddleCenter)
    {
        return rect.AddGroup<VerticalLayoutGroup>(pivot, align);
    }

    public static HorizontalLayoutGroup AddHorizontalGroup(this RectTransform rect, Vector2 pivot,
        TextAnchor align = TextAnchor.MiddleCenter)
    {
        return rect.AddGroup<HorizontalLayoutGroup>(pivot, align);
    }

    private static TGroup AddGroup<TGroup>(this RectTransform rect, Vector2 pivot, TextAnchor align)
        where TGroup : HorizontalOrVerticalLayoutGroup
    {
        // The pivot decides which point stays fixed as the fitter resizes the group, e.g. (0, 1)
        // keeps the top-left corner in place.
        rect.pivot = pivot;
        var group = rect.AddComponent<TGroup>();
        group.childAlignment = align;
        // Children keep their preferred sizes instead of stretching, and the content fitter then
        // shrinks the group around them.
        group.childForceExpandWidth = false;
        group.childForceExpandHeight = false;
        rect.AddContentFitter();
        return group;
    }

    public static Canvas AddOverlayCanvas(this RectTransform rect, float scale = 1, bool addRaycaster = false)
    {
        var go = rect.gameObject;
        var canvas = go.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        var scaler = go.AddComponent<CanvasScaler>();
        // ConstantPixelSize multiplies every UI size by scale regardless of screen resolution.
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
        scaler.scaleFactor = scale;

        // A GraphicRaycaster is needed for elements on this canvas to receive pointer events.
        if (addRaycaster)
        {
            go.AddComponent<GraphicRaycaster>();
        }

        return canvas;
    }

    public static Canvas AddOverlayCanvas(this RectTransform rect, Vector2 scaledSize, bool addRaycaster = false)
    {
        var go = rect.gameObject;
        var canvas = go.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        var scaler = go.AddComponent<CanvasScaler>();
        // ScaleWithScreenSize scales the UI so that a layout made for scaledSize fits the actual
        // screen resolution.
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = scaledSize;

        if (addRaycaster)
        {
            go.AddComponent<GraphicRaycaster>();
        }

        return canvas;
    }

    public static IEnumerable<RectTransform> Walk(this RectTransform rect)
    {
        // Same order as Transform.Walk: a node, then its children depth-first before its next
        // sibling.
        var queue = new List<RectTransform> {rect};
        while (queue.Count > 0)
        {
            var parent = queue.TakeFirst();
            yield return parent;

            if (parent == null)
                continue;

            // The foreach casts each child, so every child must be a RectTransform; children are
            // inserted at the front in order so they are taken next.
            var index = 0;

            // ReSharper disable once LoopCanBePartlyConvertedToQuery - Unity type isn't IEnumerable<Transform>, just IEnumerable
            foreach (RectTransform child in parent)
            {
                queue.Insert(index++, child);
            }
        }
    }

    public static void CopyPositionFrom(this RectTransform rect, RectTransform rhs)
    {
        // Anchors go first so anchoredPosition is read against the copied anchors, and
        // anchoredPosition, set after position and pivot, decides the final placement.
        rect.anchorMin = rhs.anchorMin;
        rect.anchorMax = rhs.anchorMax;
        rect.position = rhs.position;
        rect.pivot = rhs.pivot;
        rect.anchoredPosition = rhs.anchoredPosition;
        rect.sizeDelta = rhs.sizeDelta;
        rect.eulerAngles = rhs.eulerAngles;
    }

    public static Camera GetCamera(this RectTransform transform)
    {
        // GetComponentInParent searches this object first, then its parents, and returns the
        // nearest Canvas; if none is found the result is null.
        var canvas = transform.GetComponentInParent<Canvas>();

        if (canvas == null)
            return null;

        return canvas.worldCamera;
    }
}
