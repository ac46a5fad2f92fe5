/*
 * Draws a float inside a uGUI Text by building glyph quads once per digit and reassembling them on
 * each mesh update, instead of laying out a new string every time. Init fixes the number format
 * and the width-measuring strings, and it requests the needed characters from the font.
 * RebuildVerts runs the TextGenerator over one string per digit, plus the prefix, suffix and minus
 * sign, and caches the resulting vertex lists. SetValue marks the graphic dirty, and
 * OnPopulateMesh then formats the value into Chars while PopulateMesh copies quads slot by slot
 * from the cached lists and offsets prefix, number and suffix for the alignment. A font texture
 * rebuild or a change in rect size drops the cached lists, so they are regenerated on the next
 * geometry update.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object; // Ambiguous with System.Object

public class TextFloat : Text
{
    private const int ZeroCode = 48; // '0'
    /// <summary>
    /// Shared by every instance; -1 means the custom timing has not been registered yet, which is
    /// what Awake checks.
    /// </summary>
    private static int ProfilerId = -1;

    /// <summary>
    /// Number of integer digit slots laid out. A formatted value with more integer digits loses its
    /// leftmost ones when drawn, and UpdateChars logs a warning.
    /// </summary>
    [SerializeField] private int MaxIntegerChars = 5;
    /// <summary>
    /// Digits after the separator; Init also uses it to choose Format, and zero or less gives a
    /// plain "F".
    /// </summary>
    [SerializeField] private int FractionalChars = 3;
    public string PrefixText = string.Empty;
    public string SuffixText = string.Empty;

    /// <summary>
    /// Not serialized, so it starts false and Init's body runs once per instance.
    /// </summary>
    [NonSerialized] private bool Initialised;
    private string Format;
    private float Value;
    /// <summary>
    /// Formatted text of Value, rewritten by UpdateChars on each mesh population and read by
    /// PopulateMesh and preferredWidth.
    /// </summary>
    private CharArrayBuilder Chars;
    private string[] NumberStrings; // Used for preferredWidth
    private List<UIVertex>[] NumberVerts; // 11 stored vertex arrays, one for each digit 0-9 (the decimal point is taken from them too), then the minus sign
    private List<UIVertex> PrefixVerts; // Verts for PrefixText
    private List<UIVertex> SuffixVerts; // Verts for SuffixText
    /// <summary>
    /// Reused four-vertex buffer that AddVerts fills before it emits each quad.
    /// </summary>
    private readonly UIVertex[] m_TempVerts = new UIVertex[4];
    /// <summary>
    /// True only while OnPopulateMesh runs; OnFontTextureRebuilt still invalidates the verts then,
    /// but skips the UpdateGeometry or SetAllDirty it would otherwise trigger.
    /// </summary>
    private bool DisableFontTextureRebuiltCallback;
    private FieldInfo BaseDisableFontTextureRebuiltCallbackField;
    private FieldInfo FontDataField;

    private const Topic LogTopic = Topic.UI;

    private static readonly object TrueBoxed = true;
    private static readonly object FalseBoxed = false;
    
    /// <summary>
    /// Read from the current thread's culture on every access, so it reflects the culture at the
    /// time of the call, not at Init.
    /// </summary>
    private char DecimalSeparator => Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];

    //--------------------------------
    // Creation

    public static TextFloat Create(RectTransform rect, int maxIntegerChars, int fractionalChars)
    {
        // The shorter overloads fill in defaults (middle-left alignment, DefaultColour,
        // Fonts.Default and its size) and forward to the full overload.
        var align = TextAnchor.MiddleLeft;
        var colour = RectTransformExtensions.DefaultColour;
        return Create(rect, maxIntegerChars, fractionalChars, Fonts.Default, Fonts.DefaultSize, align, colour);
    }

    public static TextFloat Create(RectTransform rect, int maxIntegerChars, int fractionalChars, int fontSize)
    {
        var align = TextAnchor.MiddleLeft;
        var colour = RectTransformExtensions.DefaultColour;
        return Create(rect, maxIntegerChars, fractionalChars, Fonts.Default, fontSize, align, colour);
    }

    public static TextFloat Create(RectTransform rect, int maxIntegerChars, int fractionalChars, int fontSize, Color colour)
    {
        var align = TextAnchor.MiddleLeft;
        return Create(rect, maxIntegerChars, fractionalChars, Fonts.Default, fontSize, align, colour);
    }

    public static TextFloat Create(RectTransform rect, int maxIntegerChars, int fractionalChars, int fontSize, TextAnchor align)
    {
        var colour = RectTransformExtensions.DefaultColour;
        return Create(rect, maxIntegerChars, fractionalChars, Fonts.Default, fontSize, align, colour);
    }

    public static TextFloat Create(RectTransform rect, int maxIntegerChars, int fractionalChars, Font font, int fontSize, TextAnchor align, Color colour)
    {
        // Overflow on both axes keeps the generator from wrapping or cutting the number, and
        // raycastTarget false leaves it out of pointer hit tests.
        var text = rect.AddComponent<TextFloat>();
        text.MaxIntegerChars = maxIntegerChars;
        text.FractionalChars = fractionalChars;
        text.font = font;
        text.fontSize = fontSize;
        text.alignment = align;
        text.color = colour;
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Overflow;
        text.raycastTarget = false;
        return text;
    }

    protected override void Awake()
    {
        // The id is static, so only the first instance to wake registers the timing.
        if (ProfilerId < 0)
            ProfilerId = FrameTimerReport.AddCustomTiming("TextFloat", Color.white);
    }

    protected override void Start()
    {
        base.Start();
        // OnPopulateMesh also calls Init, so whichever runs first does the work.
        Init();
    }

    protected override void OnDestroy()
    {
        // Font.textureRebuilt is a static event, so without this removal the delegate would keep
        // the destroyed component referenced.
        Font.textureRebuilt -= OnFontTextureRebuilt;
        base.OnDestroy();
    }

    private void Init()
    {
        if (Initialised)
            return;

        // Cache "disableFontTextureRebuiltCallback"
        SetBaseDisableFontTextureRebuiltCallback(true);

        // Listen for font textures being recreated when size changes
        Font.textureRebuilt += OnFontTextureRebuilt;

        // With FractionalChars 3 this is "F3", so 1.5 formats as 1.500, with the separator taken
        // from the culture.
        Format = FractionalChars <= 0 ? "F" : $"F{FractionalChars}";
        Chars = new CharArrayBuilder(16);
            
        // Create strings to pass to preferredWidth so we know how much space to leave
        NumberStrings = new string[MaxIntegerChars];
        // Entry k holds k+1 eights, the separator and FractionalChars eights; with 5 and 3, entry
        // 1 is "88.888".
        for (int i = 1; i <= MaxIntegerChars; i++)
            NumberStrings[i - 1] = new string('8', i) + DecimalSeparator + new string('8', FractionalChars);
        
        if (font == null)
            Warn("Font is null");
        else
        {
            // Preload font texture with character data we'll use
            AddChars("0123456789-" + DecimalSeparator); // This can change depending on device locale
            AddChars(PrefixText);
            AddChars(SuffixText);
        }

        Initialised = true;
    }

    private void AddChars(string chars)
    {
        // An empty prefix or suffix is skipped, so no font request is made for it.
        if (chars.Length > 0)
        {
            Info("Requesting characters {0} in font {1} at size {2}, style {3}", chars.Quote(), font.name.Quote(), fontSize, fontStyle);
            font.RequestCharactersInTexture(chars, fontSize, fontStyle);
        }
    }
    
    /// <summary>
    /// The getter returns null and writes are only logged as errors, so base Text content never
    /// drives this component's output; SetValue is the only input.
    /// </summary>
    public override string text
    {
        get => null;
        set => Error("No, we're not a normal UI.Text object - call SetValue() to set the value to display");
    }

    public void SetValue(float value)
    {
        // Exact float comparison: an equal value does nothing, while NaN never equals itself and
        // so marks the graphic dirty on every call.
        if (Value != value)
        {
            Value = value;
            SetVerticesDirty();
            // Layout is dirtied too, because the integer digit count, and with it preferredWidth,
            // can change with the value.
            SetLayoutDirty();
        }
    }

    /// <summary>
    /// Nulling any one list makes LoopRebuildVerts regenerate all of them, and invalidating the
    /// generator forces the next Populate to generate again.
    /// </summary>
    private void InvalidateVerts()
    {
        NumberVerts = null;
        PrefixVerts = null;
        SuffixVerts = null;

        cachedTextGenerator.Invalidate();
    }

    private void OnFontTextureRebuilt(Font font)
    {
        // The Font event is static and fires for every font, so rebuilds of other fonts are
        // ignored.
        if (font != this.font)
            return;

        Info("Texture for font {0} rebuilt - invalidating verts", font.name.Quote());
        InvalidateVerts();

        // Copying what Text does here

        // If this callback is disabled, the text is not registered in CanvasUpdateRegistry.
        // There's no need to force a mesh update in this case.
        if (DisableFontTextureRebuiltCallback)
            return;

        if (!IsActive())
            return;

        // Mirrors Text: in the middle of a canvas rebuild the geometry is regenerated directly,
        // and otherwise everything is marked dirty for the next canvas update.
        if (CanvasUpdateRegistry.IsRebuildingGraphics() || CanvasUpdateRegistry.IsRebuildingLayout())
        {
            UpdateGeometry();
        }
        else
        {
            SetAllDirty();
        }
    }

    // Rebuilds our verts (using the TextGenerator) before the normal geometry update,
    // unless the canvas is already rebuilding.
    protected override void UpdateGeometry()
    {
        if (!CanvasUpdateRegistry.IsRebuildingGraphics() && !CanvasUpdateRegistry.IsRebuildingLayout())
            LoopRebuildVerts();

        base.UpdateGeometry();
    }

    // Graphic.SetAllDirty with InvalidateVerts() added
    public override void SetAllDirty()
    {
        // Dropping the cached verts first makes any full dirty, such as the one from
        // OnRectTransformDimensionsChange, regenerate the per-digit layouts.
        InvalidateVerts();

        base.SetAllDirty();
    }

    private bool LoopRebuildVerts()
    {
        // Returns true at once, with no attempt, when all three lists are already cached.
        // Otherwise it retries RebuildVerts up to 20 times, because InvalidateVerts can null the
        // lists partway through a pass.
        int attempts = 0;
        const int retryCount = 20;

        bool gotVerts = NumberVerts != null && PrefixVerts != null && SuffixVerts != null;        

        while (!gotVerts && attempts < retryCount)
        {
            attempts++;
            gotVerts = RebuildVerts();
        }

        if (attempts > 0)
        {
            if (!gotVerts)
            {
                Warn("Failed to rebuild verts after {0} - bailing", attempts.Item("attempt"));
                return false;
            }
            Info("Rebuilt verts after {0}", attempts.Item("attempt"));
        }

        return true;
    }

    private bool RebuildVerts()
    {
        // Set up the vertices we need to draw each character
        NumberVerts = new List<UIVertex>[11];

        // Settings use the current rect size, so the cached quads are valid only for that size.
        // NumberVerts is assigned before any generation, so an InvalidateVerts during the pass
        // shows up as it becoming null.
        var settings = GetGenerationSettings(rectTransform.rect.size);

        // Populate our prefix characters
        cachedTextGenerator.Populate(PrefixText, settings);
        PrefixVerts = new List<UIVertex>(cachedTextGenerator.verts);

        // Populate our suffix characters
        cachedTextGenerator.Populate(SuffixText, settings);
        SuffixVerts = new List<UIVertex>(cachedTextGenerator.verts);

        // Populate our set of numbers
        for (int i = 0; i <= 9; i++)
        {
            char c = (char)(ZeroCode + i);
            // For digit 7 with 5 and 3 this is "77777.777". Every digit list therefore holds one
            // quad per slot in the same order, and the separator quad sits at slot MaxIntegerChars
            // in each.
            string s = new string(c, MaxIntegerChars);
            if (FractionalChars > 0)
                s += DecimalSeparator + new string(c, FractionalChars);

            cachedTextGenerator.Populate(s, settings);

            // If InvalidateVerts ran during Populate (through OnFontTextureRebuilt), the array is
            // gone; this pass reports failure so that LoopRebuildVerts retries.
            if (NumberVerts == null)
            {
                if (LogTopics.Enabled(Topic.UI)) Info("Verts got trashed on digit {0}", i);
                return false;
            }

            var verts = new List<UIVertex>(cachedTextGenerator.verts);
            NumberVerts[i] = verts;

            Info("{0} = {1}", s.Quote(), verts.Count.Item("vert"));

            if (verts.Count == 0)
            {
                Warn("No verts generated for text {0}", s.Quote());
                // Drops every cached list, so the next attempt starts from scratch.
                InvalidateVerts(); // bail - get to retry (next time?)
                return false;
            }
        }

        // Populate the minus sign
        cachedTextGenerator.Populate("-", settings);
        if (NumberVerts == null)
            return false;
        // The minus quad is stored on its own because '-' can land in any integer slot;
        // PopulateMesh shifts it to that slot's x.
        NumberVerts[10] = new List<UIVertex>(cachedTextGenerator.verts);

        return true;
    }

    /// <summary>
    /// Writes the base Text's private field by reflection. The field is looked up once, and nothing
    /// is written if it is not found.
    /// </summary>
    private void SetBaseDisableFontTextureRebuiltCallback(bool value)
    {
        if (BaseDisableFontTextureRebuiltCallbackField == null)
        {
            Type t = typeof(Text);
            BaseDisableFontTextureRebuiltCallbackField = t.GetField("m_DisableFontTextureRebuiltCallback", 
                BindingFlags.Instance | BindingFlags.NonPublic);
        }

        if (BaseDisableFontTextureRebuiltCallbackField != null)
            BaseDisableFontTextureRebuiltCallbackField.SetValue(this, value? TrueBoxed : FalseBoxed);
    }

    /// <summary>
    /// Reads the base Text's private font data by reflection to get its alignment; the FieldInfo is
    /// cached after the first lookup.
    /// </summary>
    private FontData GetFontData()
    {
        if (FontDataField == null)
        {
            Type t = typeof(Text);
            FontDataField = t.GetField("m_FontData", BindingFlags.Instance | BindingFlags.NonPublic);
        }
            
        return (FontData) FontDataField.GetValue(this);
    }

    //--------------------------------
    // Rendering
    
    // Canvas calls this, or the editor with the context menu (and others, I suspect)
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        // Also called here in case a mesh is requested before Start has run.
        Init();

        int profSection = FrameTimer.StartCustom(ProfilerId);

        // We **must** clear the flag to get the font texture rebuilt messages

        DisableFontTextureRebuiltCallback = true;
        UpdateChars(); // MAY CHANGE THE LAYOUT BOX - WARNING
            
        PopulateMesh(toFill);

        DisableFontTextureRebuiltCallback = false;

        FrameTimer.StopCustom(profSection);
    }

    // Build the mesh so we display the number in the desired format. Remember that the Graphic.verts member is vertices
    // to build triangles from, but must give the full quads when needed for the other 'gen' methods.
    private void PopulateMesh(VertexHelper toFill)
    {
        // If the cached verts cannot be rebuilt, this pass adds nothing to the mesh.
        if (!LoopRebuildVerts())
            return;

        Rect drawRect = rectTransform.rect;

        var fontData = GetFontData();

        Vector2 anchorPivot = GetTextAnchorPivot(fontData.alignment);
        Vector2 drawAnchor = Vector2.zero;
        // Snap anchor as in Text: the right edge only for right alignment and the bottom only for
        // lower alignment. The resulting pixel-snap delta is added to every section's offset.
        drawAnchor.x = anchorPivot.x != 1 ? drawRect.xMin : drawRect.xMax;
        drawAnchor.y = anchorPivot.y != 0 ? drawRect.yMax : drawRect.yMin;
        Vector2 adjustedDrawAnchor = PixelAdjustPoint(drawAnchor);
        Vector2 offsetToPixelAdjust = adjustedDrawAnchor - drawAnchor;
        // Generator positions and widths are scaled by this factor to turn them from generator
        // units into rect units.
        float verticesToUnits = 1f / pixelsPerUnit;

        int decimalSepPos = Chars.IndexOf(DecimalSeparator);

        // With 5 integer slots and Chars "-12.500", the separator is at 3, so drawing starts with
        // char 0 in slot 2. With "123456.700" it is at 6, so char 1 goes in slot 0 and the leading
        // "1" is dropped.
        int startNumberChar = Mathf.Max(decimalSepPos - MaxIntegerChars, 0);
        int startNumberVert = Mathf.Max(MaxIntegerChars - decimalSepPos, 0);
        // With 5 and 3 this gives 9 slots, and the loop stops before slot 9.
        int endNumberVert = MaxIntegerChars + 1 + FractionalChars; // Including the decimal point

        if (NumberVerts.Length == 0)
            throw new Exception($"NumberVerts is empty (Chars = {Chars.ToString().Quote()})");

        if (NumberVerts[0].Count <= startNumberVert * 4)
        {
            throw new Exception($"NumberVerts[0].Count ({NumberVerts[0].Count}) <= startNumberVert * 4 ({startNumberVert * 4}) (Chars = {Chars.ToString().Quote()})");
        }

        // Quad k starts at vertex 4k. Vertex 0 of a quad gives its left x, and vertex 2, used for
        // the right end below, gives its right x.
        var startNumber = NumberVerts[0][startNumberVert * 4];
        float numberLeft = startNumber.position.x;

        var endNumber = NumberVerts[0][endNumberVert * 4 - 2];
        float numberRight = endNumber.position.x;

        float numberWidth = (numberRight - numberLeft) * verticesToUnits;
        float prefixWidth = TextWidth(PrefixVerts) * verticesToUnits;
        float suffixWidth = TextWidth(SuffixVerts) * verticesToUnits;
        // With a 10-unit prefix, a 40-unit number and a 10-unit suffix, the total is 60, and
        // GetOffset places the three sections side by side within it.
        float totalWidth = prefixWidth + numberWidth + suffixWidth;

        toFill.Clear();

        float verticalOffset; // Vertical offset required to get the correct places (tweak as needed)
        
        var align = fontData.alignment;
        var extraOffset = offsetToPixelAdjust + GetOffset(align, 0, prefixWidth, totalWidth);
        AddVerts(toFill, PrefixVerts, verticesToUnits, extraOffset);

        // Move to number area
        extraOffset = offsetToPixelAdjust + GetOffset(align, prefixWidth, numberWidth, totalWidth);

        // Remove blank space at the start
        if (startNumberVert > 0) // Left or right edge
        {
            // Despite its name this is horizontal: the x distance from slot 0 to the first drawn
            // slot, removed so that skipped slots leave no gap. GetOffset takes all of it off for
            // left alignment, half for centre and none for right.
            verticalOffset = numberLeft - NumberVerts[0][0].position.x;
            verticalOffset *= verticesToUnits;

            extraOffset -= GetOffset(align, verticalOffset, 0, verticalOffset);
        }

        int startChar = startNumberChar;

        for (int i = startNumberVert; i < endNumberVert; i++)
        {
            char c = Chars[startChar++];
            // A negative result, which the code expects for the separator and '-', falls back to
            // digit 0's list; in the separator slot every digit list holds the separator quad.
            int digit = c.ToDigit();
            if (digit < 0)
                digit = 0; // Decimal point

            int vert = toFill.currentVertCount; // Where we'll be adding verts for the current char
            var verts = NumberVerts[digit];
            int first = i * 4;
            float shift = 0;
            // A minus sign uses the single quad from NumberVerts[10], shifted by the gap between
            // its left x and this slot's left x. If that list has fewer than 4 verts, the slot's
            // digit-0 quad is drawn instead.
            if (c == '-' && NumberVerts[10].Count >= 4)
            {
                verts = NumberVerts[10];
                first = 0;
                shift = NumberVerts[digit][i * 4].position.x - verts[0].position.x;
            }
            for (int v = 0; v < 4; v++)
            {
                var vertex = verts[first + v];
                vertex.position.x += shift;
                vertex.position *= verticesToUnits;
                vertex.position.x += extraOffset.x;
                vertex.position.y += extraOffset.y;
                // Vertex colour is replaced by the graphic's color, while UVs, normal and tangent
                // come from the cached glyph.
                toFill.AddVert(vertex.position, color, vertex.uv0, vertex.uv1, vertex.normal, vertex.tangent);
            }

            // Two triangles per quad, 0-1-2 and 2-3-0.
            toFill.AddTriangle(vert, vert + 1, vert + 2);
            toFill.AddTriangle(vert + 2, vert + 3, vert);
        }

        // Move to suffix area
        extraOffset = offsetToPixelAdjust + GetOffset(align, prefixWidth + numberWidth, suffixWidth, totalWidth);
        AddVerts(toFill, SuffixVerts, verticesToUnits, extraOffset);
    }

    /// <summary>
    /// Width runs from the first vertex's x to the x of the second-to-last vertex; fewer than two
    /// verts gives 0.
    /// </summary>
    private float TextWidth(List<UIVertex> verts)
    {
        int numVerts = verts.Count;
        if (numVerts < 2) 
            return 0; // Not enough verts for a single character

        return verts[numVerts - 2].position.x - (float)verts[0].position.x;
    }

    /// <summary>
    /// Left alignment places a section at its running position, centre shifts it by half the slack
    /// and right by all of it. With widths 10/40/10 right-aligned, the offsets are -50, -10 and 0.
    /// </summary>
    private Vector2 GetOffset(TextAnchor align, float position, float sectionWidth, float totalWidth)
    {
        switch (align)
        {
            case TextAnchor.UpperLeft:
            case TextAnchor.MiddleLeft:
            case TextAnchor.LowerLeft:
            {
                return new Vector2(position, 0);
            }

            case TextAnchor.UpperCenter:
            case TextAnchor.MiddleCenter:
            case TextAnchor.LowerCenter:
            {
                return new Vector2(position + (sectionWidth - totalWidth) / 2, 0);
            }

            case TextAnchor.UpperRight:
            case TextAnchor.MiddleRight:
            case TextAnchor.LowerRight:
            {
                return new Vector2(position + sectionWidth - totalWidth, 0);
            }
        }

        return new Vector2(position, 0);
    }

    private void AddVerts(VertexHelper toFill, List<UIVertex> verts, float scale, Vector2 offset)
    {
        int numVerts = verts.Count - 4; // Last 4 are 'empty quads' used to calculate the size
        for (int i = 0; i < numVerts; i++)
        {
            // vi cycles through 0 to 3, and each fourth vertex completes m_TempVerts and emits it
            // as a quad; with 12 verts, 8 are used, which gives two quads.
            int vi = i & 3;
            m_TempVerts[vi] = verts[i];
            m_TempVerts[vi].position *= scale;
            m_TempVerts[vi].position.x += offset.x;
            m_TempVerts[vi].position.y += offset.y;
            m_TempVerts[vi].color = color;
            if (vi == 3)
                toFill.AddUIVertexQuad(m_TempVerts);
        }
    }

    //--------------------------------
    // Layout

    public override float preferredWidth
    {
        get
        {
            // The prefix and suffix are measured in full, and the total is divided by
            // pixelsPerUnit to give rect units.
            var settings = GetGenerationSettings(Vector2.zero);

            float width = 0;

            // Add in prefix and suffix ('0' length)
            width += cachedTextGeneratorForLayout.GetPreferredWidth(PrefixText, settings);

            // Get the width of the integer section of our string
            int decimalPoint = Chars != null ? Chars.IndexOf(DecimalSeparator) : 0;
            // The number part uses the NumberStrings entry for the current integer digit count,
            // capped at MaxIntegerChars. For "12.500" the separator is at 2, so entry 1 ("88.888")
            // is measured; before Init, Chars is null and no number width is added.
            if (decimalPoint > 0)
            {
                int strIndex = Math.Min(decimalPoint, MaxIntegerChars) - 1;
                width += cachedTextGeneratorForLayout.GetPreferredWidth(NumberStrings[strIndex], settings);
            }

            width += cachedTextGeneratorForLayout.GetPreferredWidth(SuffixText, settings);

            return width / pixelsPerUnit;
        }
    }

    public override float preferredHeight
    {
        get
        {
            var rect = rectTransform.rect;
            var size = rect.size;
            var settings = GetGenerationSettings(new Vector2(size.x, 0)); // preferredHeight assumes infinite width?

            // Height is the tallest of the prefix, a single "8" and the suffix at the current rect
            // width.
            float height1 = cachedTextGeneratorForLayout.GetPreferredHeight(PrefixText, settings);

            float height2 = cachedTextGeneratorForLayout.GetPreferredHeight("8", settings);

            float height3 = cachedTextGeneratorForLayout.GetPreferredHeight(SuffixText, settings);

            return Mathf.Max(height1, Mathf.Max(height2, height3)) / pixelsPerUnit;
        }
    }

    //--------------------------------
    // Local

    private void UpdateChars()
    {
        // The old separator position is read before overwriting, so a change in integer digit
        // count (9.5 to 10.5, say) dirties the layout.
        int lastDecimalPos = Chars.IndexOf(DecimalSeparator);

        Chars.Clear();
        Chars.Append(Value, Format);

        int decimalPos = Chars.IndexOf(DecimalSeparator);
        // Too many integer digits only log a warning; PopulateMesh then drops the leading ones.
        if (decimalPos > MaxIntegerChars)
        {
            Warn("Overflowed MaxIntegerChars of {0}: {1}", MaxIntegerChars, Chars.ToString());
        }

        if (decimalPos != lastDecimalPos)
        {
            SetLayoutDirty();
        }
    }

    private void ChangedLanguage()
    {
        SetAllDirty();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        // Generation settings depend on the rect size, so a resize invalidates the cached quads.
        SetAllDirty();
    }

    #region Log
    
    void Info(string format, params object[] args)
    {
        Debug.Log(Topic.UI, this, MakeString(format, args));
    }
    
    private void Warn(string format, params object[] args)
    {
        Debug.LogWarning(Topic.UI, this, MakeString(format, args));
    }
    
    private void Error(string format, params object[] args)
    {
        Debug.LogError(Topic.UI, this, MakeString(format, args));
    }
    
    /// <summary>
    /// Each message is prefixed with the game object's path.
    /// </summary>
    private string MakeString(string format, params object[] args)
    {
        return "{0}:\n  {1}".Args(gameObject.Path(), format.Args(args));
    }

    #endregion
}
