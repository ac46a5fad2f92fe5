/*
 * Builds an in-game debug panel by reflection for every type marked DebuggableClass, and draws it
 * with Unity's immediate-mode GUILayout. At Start, InitialiseDebugPanel scans all loaded
 * assemblies. It probes each marked type into a ClassInfo holding static and instance entries,
 * buttons and manual GUI methods, and registers a DebugPanel section whose Render callback draws
 * that ClassInfo. Each GUI pass walks the entries. Writable members go to a per-member
 * CallRenderer or a per-type TypeControl. Read-only values of debuggable types open as nested,
 * collapsible sub-objects. Open sub-objects and foldouts are remembered between passes in hash
 * sets. A Delayed member keeps its edited value in DelayedEntry and DelayedValue while the mouse
 * is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// All state lives on the singleton Instance, so the static helpers that touch the dictionaries
/// (RenderObject, AddTypeControl, RegisterMemberRenderer) need the singleton to exist and OnLoad to
/// have run.
/// </summary>
[PersistSubPath("Debug Panel")]
public class DebuggableClassRenderer : PersistentSingleton<DebuggableClassRenderer>
{
    /// <summary>
    /// Fixed pixel width of the left-hand name column. Item, DrawMemberEntry and DrawSubclass all
    /// use it, so names and controls line up in every row.
    /// </summary>
    const int ItemLabelWidth = 250;

    /// <summary>
    /// These styles stay null until GuiInit first runs from RenderClassInfo. GuiInit builds them by
    /// copying GUI.skin styles, and BoldLabel being non-null is the sign that this has already
    /// happened.
    /// </summary>
    private static GUIStyle BoldLabel;
    private static GUIStyle CentredLabel;
    private static GUIStyle RightLabel;
    private static GUIStyle ErrorLabel;
    private static GUIStyle DividerStyle;

    /// <summary>
    /// Cache of per-member custom editors. RegisterMemberRenderer fills it, and so does
    /// MemberControls on first use. MemberControls may store a null renderer, which marks a member
    /// as already checked, so later lookups skip straight to the type controls.
    /// </summary>
    private Dictionary<MemberInfo, CallRenderer> MemberRenderers;
    /// <summary>
    /// Editing delegates keyed by type. MemberControls looks a value up here while climbing its
    /// BaseType chain, so the single typeof(Enum) entry serves every enum type.
    /// </summary>
    private Dictionary<Type, TypeControl> TypeControls;
    /// <summary>
    /// Probed class information for the open generic definitions and plain types found at start-up,
    /// plus closed generic types probed lazily. The other methods also use it as a plain test of
    /// whether a type is debuggable.
    /// </summary>
    private Dictionary<Type, ClassInfo> ClassInfos = new Dictionary<Type, ClassInfo>();

    /// <summary>
    /// Holds GetHashCode values of expanded nested objects. Two objects with the same hash code
    /// share one open or closed state.
    /// </summary>
    private HashSet<int> OpenedSubclasses = new HashSet<int>();
    /// <summary>
    /// Each open foldout is keyed by the owning instance's hash code (0 for the static side)
    /// together with the manual GUI method it wraps.
    /// </summary>
    private HashSet<FoldoutInstance> OpenedFoldouts = new HashSet<FoldoutInstance>();

    /// <summary>
    /// Holds the one Delayed member currently being dragged and its pending value. DelayedEntry is
    /// set on a consumed MouseDown and cleared on a consumed MouseUp, so only one delayed edit is
    /// in flight at a time.
    /// </summary>
    private Entry DelayedEntry;
    private object DelayedValue;

    const Topic LogTopic = Topic.DebugPanel;

    /// <summary>
    /// Opens a horizontal group with a fixed-width name label and returns it still open. The caller
    /// must dispose it, usually with using, to close the row after drawing its own controls.
    /// </summary>
    public static GuiHorizontal Item(string name, GuiAlign align = GuiAlign.None)
    {
        GuiHorizontal result = new GuiHorizontal(align);
        GUILayout.Label(name, GUILayout.Width(ItemLabelWidth));
        return result;
    }

    /// <summary>
    /// Draws a read-only row: the name, then the value as text through ValueUtils.ToString.
    /// </summary>
    public static void ShowValue(string name, object value)
    {
        using (Item(name))
        {
            GUILayout.Label(ValueUtils.ToString(value));
        }
    }

    /// <summary>
    /// Draws a named toggle row. Returns true only on the pass where the toggle flipped, and writes
    /// the new state back through value.
    /// </summary>
    public static bool EditBool(string name, ref bool value)
    {
        using (Item(name))
        {
            return RenderBoolField(ref value);
        }
    }

    /// <summary>
    /// Draws a named slider row over min..max. Returns true and updates value only when the slider
    /// produced a different float.
    /// </summary>
    public static bool EditFloat(string name, ref float value, float min, float max)
    {
        using (Item(name))
        {
            return RenderFloatSlider(ref value, min, max);
        }
    }

    /// <summary>
    /// Looks up class information by the static type T, not the runtime type. An instance held in a
    /// base-type variable therefore uses the base type's entries, and a type T with no ClassInfo
    /// shows an error label.
    /// </summary>
    public static bool RenderObject<T>(T instance, bool recursive = true)
    {
        return Instance.RenderDebuggableClass(instance, typeof(T), recursive);
    }

    /// <summary>
    /// Draws the instance as a collapsible sub-object titled by the formatted text, with an empty
    /// value string. DrawSubclass hashes the instance, so it must not be null.
    /// </summary>
    public static bool RenderObject<T>(T instance, string format, params object[] args)
    {
        return Instance.DrawSubclass(format.Args(args), string.Empty, instance, true);
    }

    public static bool RenderObject<T>(T instance, bool recursive, string format, params object[] args)
    {
        return Instance.DrawSubclass(format.Args(args), string.Empty, instance, recursive);
    }

    /// <summary>
    /// Adds or replaces the editor for an exact type. Because the lookup climbs base types, a
    /// control added for a base class also covers derived values that have no closer match.
    /// </summary>
    public static void AddTypeControl(Type type, TypeControl control)
    {
        Instance.TypeControls[type] = control;
    }

    /// <summary>
    /// Spreads the header letters apart by putting a hair space (U+200A) between each pair. For
    /// example, "Abc" becomes A, gap, b, gap, c, so the text gains no leading gap.
    /// </summary>
    public static void DrawHeader(string text)
    {
        List<char> translated = new List<char>();
        for (int i = 0, iSize = text.Length; i < iSize; ++i)
        {
            // Hide cap at start
            if (i > 0)
            {
                translated.Add('\u200A'); // Add small gap
            }
            translated.Add(text[i]);
        }
        GUILayout.Label(new string(translated.ToArray()), BoldLabel);
    }

    /// <summary>
    /// Draws a one-pixel-high box, and the flexible space stretches it across the full row width.
    /// </summary>
    public static void DrawDivider()
    {
        using (new GuiHorizontal(DividerStyle, GUILayout.Height(1f)))
        {
            GUILayout.FlexibleSpace();
        }
    }

    /// <summary>
    /// A renderer registered here wins over both a DebugEdit renderer and the type controls,
    /// because MemberControls checks this dictionary first and only builds one from the entry when
    /// the member is absent.
    /// </summary>
    public static void RegisterMemberRenderer(MemberInfo member, CallRenderer.Renderer renderer)
    {
        Instance.MemberRenderers[member] = new CallRenderer(renderer);
    }
    
    /// <summary>
    /// Builds the lookup tables when the persistent singleton loads. AddTypeControl and
    /// RegisterMemberRenderer write into these dictionaries, so they only work after this runs.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();

        // Only these exact types, and enums through their System.Enum base, get built-in editors.
        // Any other writable type shows a "Don't know how to edit" label unless a control or
        // renderer is registered for it.
        TypeControls = new Dictionary<Type, TypeControl>
        {
            { typeof(int), RenderIntegerField },
            { typeof(float), RenderFloatField },
            { typeof(double), RenderDoubleField },
            { typeof(bool), RenderBoolField },
            { typeof(string), RenderStringField },
            { typeof(Enum), RenderEnumField },
            { typeof(TimeSpan), RenderTimeSpanField },
        };

        MemberRenderers = new Dictionary<MemberInfo, CallRenderer>();
    }

	/// <summary>
	/// Because InitialiseDebugPanel is marked Conditional, this call is removed at compile time
	/// unless DEBUG_PANEL is defined, and then no sections are ever registered.
	/// </summary>
	void Start ()
    {
        InitialiseDebugPanel();
	}

    [System.Diagnostics.Conditional("DEBUG_PANEL")]
    void InitialiseDebugPanel()
    {
        // Scans every type of every loaded assembly once. The attribute lookup passes false for
        // inheritance, so a subclass of a debuggable type needs its own DebuggableClass attribute
        // to get a section.
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            foreach (var type in assembly.GetTypes())
            {
                var attr = type.GetAttribute<DebuggableClass>(false);
                if (attr != null)
                {
                    ClassInfos.Add(type, ProbeType(type, attr));
                }
            }
        }
    }

    /// <summary>
    /// Builds a ClassInfo in stages: the attribute's member list, then DebugButton members, then
    /// specially attributed methods, then validation. As side effects it runs static DebugPanelInit
    /// methods at once and, when validation passes, registers a panel section. A closed generic
    /// type probed later from RenderDebuggableClass therefore also registers its own section.
    /// </summary>
    private ClassInfo ProbeType(Type type, DebuggableClass attr)
    {
        bool staticOnly = (attr.Flags & DebugPanelFlags.StaticOnly) != 0;
        var classInfo = new ClassInfo(type, staticOnly);

        // Each pair gives a member and whether the attribute allows editing it. Entry still
        // requires MemberIsWritable, so a permitted but read-only property is shown read-only.
        foreach (KeyValuePair<MemberInfo, bool> item in attr.GetDebuggableMembers(type))
        {
            MemberInfo member = item.Key;
            bool editable = item.Value;

            // All attributes are handed over. Entry drops DebugView and DebugEdit and keeps the
            // rest for layout (Header, Space, Delayed) and controls (Range, Slider).
            Attribute[] attributes = member.GetAttributes<Attribute>();

            classInfo.AddEntry(member, editable, attributes);
        }

        // DeclaredOnly limits this search to the type's own members, so DebugButton attributes on
        // members of base classes are not picked up here.
        const BindingFlags memberFlags = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic |
                                         BindingFlags.Instance | BindingFlags.Static | BindingFlags.InvokeMethod;

        // Search for DebugButton attributes
        foreach (MemberInfo member in type.GetMembers(memberFlags))
        {
            // Each DebugButton attribute becomes its own entry, so a method carrying several of
            // them shows one button per attribute, each invoked with that attribute's Parameters.
            foreach (DebugButton button in member.GetAttributes<DebugButton>())
            {
                if (button != null)
                {
                    classInfo.AddEntry(member, button);
                }
            }
        }

        // This search includes inherited methods, unlike the button search above. FlattenHierarchy
        // also brings in public and protected static methods of base classes.
        const BindingFlags methodFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        // Search for special methods
        foreach (MethodInfo method in type.GetMethods(methodFlags))
        {
            // Each of the four method attributes is checked on its own, so one method may act as
            // render, init, open and close hook at once.
            DebugPanelRender attrRender = method.GetAttribute<DebugPanelRender>();
            if (attrRender != null)
            {
                classInfo.AddManualGuiMethod(method, attrRender);
            }

            DebugPanelInit attrInit = method.GetAttribute<DebugPanelInit>();
            if (attrInit != null)
            {
                // Init methods run here, during probing, before the section is registered. Only
                // static ones are invoked; an instance method marked DebugPanelInit is only
                // reported as an error.
                if (method.IsStatic)
                {
                    Info("Calling init method: {0}", MemberDescription.Signature(method));
                    method.Invoke(null, null);
                }
                else
                {
                    Error("Invalid use of DebugPanelInit attribute on an instance method:\n  {0}", MemberDescription.Signature(method));
                }
            }

            // A static method becomes the section-level open hook. An instance method instead
            // becomes the hook called with the instance when one of its foldouts opens. If several
            // methods carry the attribute, the last one found overwrites the earlier ones.
            DebugPanelOpen attrOpen = method.GetAttribute<DebugPanelOpen>();
            if (attrOpen != null)
            {
                string Description = MemberDescription.Signature(method);
                if (method.IsStatic)
                {
                    // Copies the loop variable into a local so that each lambda invokes its own
                    // method rather than whichever one the loop reached last.
                    MethodInfo capture = method;
                    Info("OnSectionOpen => {0}", Description);
                    classInfo.OnSectionOpenDescription = Description;
                    classInfo.OnSectionOpen = () => { capture.Invoke(null, null); };
                }
                else
                {
                    Info("OnFoldoutOpen => {0}", Description);
                    classInfo.OnFoldoutOpen = method;
                }
            }

            DebugPanelClose attrClose = method.GetAttribute<DebugPanelClose>();
            if (attrClose != null)
            {
                string Description = MemberDescription.Signature(method);
                if (method.IsStatic)
                {
                    MethodInfo capture = method;
                    Info("OnSectionClose => {0}", Description);
                    classInfo.OnSectionCloseDescription = Description;
                    classInfo.OnSectionClose = () => { capture.Invoke(null, null); };
                }
                else
                {
                    Info("OnFoldoutClose => {0}", Description);
                    classInfo.OnFoldoutClose = method;
                }
            }
        }

        {
            // Validation decides whether a section is registered. A static-only class needs static
            // info. Any other class with instance info needs an instance accessor, unless it also
            // has static info. For example, a class with only instance fields and no accessor is
            // dropped, while one with static fields and no accessor is registered with a warning.
            bool valid = true;

            if (staticOnly)
            {
                if (!classInfo.HasStaticInfo)
                {
                    Warn("No static information to display for static-only debuggable class {0}", type);
                    valid = false;
                }

                if (classInfo.HasInstanceInfo)
                {
                    Warn("Debuggable class {0} has instance infomation but is marked as static-only", type);
                }
            }
            else
            {
                if (classInfo.HasInstanceInfo)
                {
                    classInfo.InstanceMember = GetInstanceMember(type);

                    if (classInfo.InstanceMember == null)
                    {
                        if (classInfo.HasStaticInfo)
                        {
                            Warn("Don't know how to find instances of {0}", type);
                        }
                        else
                        {
                            valid = false;
                        }
                    }
                }
                else if (!classInfo.HasStaticInfo)
                {
                    Warn("Nothing to display at all for debuggable class {0} - shouldn't be marked as debuggable", type);
                    valid = false;
                }
                else
                {
                    Warn("Nothing to display for instances of debuggable class {0} - should be marked static-only", type);
                }
            }

            if (valid)
            {
                // The ClassInfo is returned and stored in ClassInfos whether or not it is valid,
                // so an invalid type still renders when it turns up as a nested sub-object. Every
                // callback here is bound to this one ClassInfo.
                DebugPanel.RegisterSection(new DebugPanel.DebugSection
                {
                    Name = type.Name(true),
                    GetInfo = classInfo.GetInfo,
                    FindInstancesAction = classInfo.FindInstances,
                    OnOpenDescription = classInfo.OnSectionOpenDescription,
                    OnOpen = classInfo.OnSectionOpen,
                    Render = () => RenderClassInfo(classInfo),
                    OnCloseDescription = classInfo.OnSectionCloseDescription,
                    OnClose = classInfo.OnSectionClose,
                });
            }
        }

        return classInfo;
    }

    /// <summary>
    /// Finds a static member whose value yields the instance or instances. For the known singleton
    /// bases this is the public static property "Instance" or "Get", which is null if that property
    /// is absent. Otherwise it is the first static member marked DebugPanelClassInstance, and null
    /// when there is none.
    /// </summary>
    private MemberInfo GetInstanceMember(Type type)
    {
        const BindingFlags propertyFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy;
        // Unlike the singleton properties, a marked accessor may be non-public, because these
        // flags include NonPublic.
        const BindingFlags memberFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        if (GenericIsSubclassOf(type, typeof(SingletonBehaviour<>)) ||
            GenericIsSubclassOf(type, typeof(SimpleSingleton<>)))
        {
            return type.GetProperty("Instance", propertyFlags);
        }
        else if (GenericIsSubclassOf(type, typeof(HutchSingleton<>)))
        {
            return type.GetProperty("Get", propertyFlags);
        }

        foreach (MemberInfo member in type.GetMembers(memberFlags))
        {
            DebugPanelClassInstance attr = member.GetAttribute<DebugPanelClassInstance>();
            if(attr != null)
            {
                return member;
            }
        }

        return null;
    }

    /// <summary>
    /// The section's Render callback. It first makes sure the styles exist, then draws the static
    /// side with a null instance, then each instance. Setting haveStatic after the first instance
    /// puts dividers between instances. For example, with no static info and three instances,
    /// dividers appear only before the second and third.
    /// </summary>
    private void RenderClassInfo(ClassInfo classInfo)
    {
        GuiInit();

        RenderDebuggableClassInfo(null, classInfo);

        // Static-only classes never have instance entries, so drawing stops after the static part.
        if (classInfo.StaticOnly)
        {
            return;
        }

        bool haveStatic = classInfo.HasStaticInfo;

        if (classInfo.InstanceMember == null)
        {
            if (haveStatic)
            {
                DrawDivider();
            }

            // Reached for classes registered with static info but no accessor. This includes
            // classes with only static info that were not marked static-only, since
            // GetInstanceMember is never called for them.
            GUILayout.Label("ERROR: Don't know how to find {0} instances".Args(classInfo.TargetType.Name(true)), ErrorLabel);
            return;
        }

        // Instances holds whatever FindInstances last collected. The section exposes FindInstances
        // as FindInstancesAction, and this loop does not refresh the list itself.
        foreach (object instance in classInfo.Instances)
        {
            if (haveStatic)
            {
                DrawDivider();
            }

            RenderDebuggableClassInfo(instance, classInfo);
            haveStatic = true;
        }
    }

    /// <summary>
    /// Draws an object with the class information for classType and returns whether any member was
    /// changed. An unknown type gets an error label instead of entries.
    /// </summary>
    private bool RenderDebuggableClass(object instance, Type classType, bool recursive)
    {
        bool changed = false;

        // RenderDebuggableClass gets called recursively to render debuggable sub-objects;
        // they might have types that aren't classes or structs or whatever - so must look up
        // the corresponding attribute from the type (previously saved when the object was initialised).
        ClassInfo ci = null;
        // The assembly scan only records open generic definitions. A closed type such as Foo<int>
        // therefore has to be probed separately, because its members resolve to concrete types.
        if (classType.IsGenericType)
        {
            Type generictype = classType.GetGenericTypeDefinition();
            // Generic class may be debuggable, but have to probe the actual type because of layout
            if (ClassInfos.ContainsKey(generictype) && !ClassInfos.TryGetValue(classType, out ci))
            {
                Info("Got info for generic definition type {0}, now probing actual type {1}", generictype.Name(true), classType.Name(true));

                var attr = classType.GetAttribute<DebuggableClass>(false);
                ClassInfos[classType] = ci = ProbeType(classType, attr);
            }
        }
        else
        {
            ClassInfos.TryGetValue(classType, out ci);
        }

        if (ci == null)
        {
            GUILayout.Label("Could not find class information for {0}".Args(classType.Name(true)), ErrorLabel);
        }
        else
        {
            changed = RenderDebuggableClassInfo(instance, ci, recursive);
        }
        return changed;
    }
    
    /// <summary>
    /// Runs on every render but builds the styles only once, with BoldLabel serving as the done
    /// flag. Zeroing the divider's horizontal padding and margin lets it span the full width of its
    /// row.
    /// </summary>
    private void GuiInit()
    {
        if (BoldLabel != null)
            return;

        BoldLabel = new GUIStyle(GUI.skin.label)
        {
            fontStyle = FontStyle.Bold
        };

        CentredLabel = new GUIStyle(GUI.skin.label)
        {
            alignment = TextAnchor.MiddleCenter
        };

        RightLabel = new GUIStyle(GUI.skin.label)
        {
            alignment = TextAnchor.MiddleRight
        };

        ErrorLabel = new GUIStyle(GUI.skin.label);
        ErrorLabel.normal.textColor = new Color(0.75f, 0f, 0f);

        DividerStyle = new GUIStyle(GUI.skin.box);
        RectOffset padding =  DividerStyle.padding;
        padding.left = padding.right = 0;
        DividerStyle.padding = padding;
        RectOffset margin = DividerStyle.margin;
        margin.left = margin.right = 0;
        DividerStyle.margin = margin;
    }

    /// <summary>
    /// A null instance selects the static lists, anything else the instance lists. Entries are
    /// drawn first, then manual GUI methods. The result is true when any member edit or button
    /// press reported a change.
    /// </summary>
    private bool RenderDebuggableClassInfo(object instance, ClassInfo classInfo, bool recursive = true)
    {
        bool changed = false;

        int entryIndex = 0;

        // entryIndex counts every entry, skipped ones included, and is used only to decide whether
        // a divider goes before the first manual GUI method.
        foreach (Entry entry in classInfo.GetEntries(instance == null))
        {
            switch (entry.Type)
            {
            case EntryType.Member:
                // When recursive is false, read-only members whose declared type is debuggable are
                // skipped, because they would open as nested sub-objects. Writable and plain
                // read-only members are still drawn.
                if (recursive || entry.Writeable || !ClassInfos.ContainsKey(entry.GetMemberType()))
                {
                    changed |= DrawMemberEntry(entry, instance);
                }
                break;

            case EntryType.Button:
                changed |= DrawButtonEntry(entry, instance);
                break;

            default:
                Error("Unknown entry type {0}", entry.Type);
                break;
            }

            ++entryIndex;
        }

        // Every manual method after the first gets a divider before it. The first gets one only if
        // any entries came before it.
        var manualMethods = classInfo.GetManualGuiMethods(instance == null);
        for (int i = 0, iSize = manualMethods.Count; i < iSize; ++i)
        {
            if (i > 0 || entryIndex > 0)
            {
                DrawDivider();
            }
            var item = manualMethods[i];
            MethodInfo method = item.Key;
            DebugPanelRender attr = item.Value;

            if (attr.Foldout)
            {
                // Foldout state is keyed by the instance hash (0 for statics) and the method, so
                // each instance opens and closes its own foldouts independently.
                int hash = instance != null ? instance.GetHashCode() : 0;
                var instanceInfo = new FoldoutInstance(hash, method);

                bool open = OpenedFoldouts.Contains(instanceInfo);

                if (DrawFoldoutControl(attr.Title, open))
                {
                    // Add returns true only on the pass where the foldout newly opens, so the open
                    // hook fires once per opening, while the method itself runs on every pass
                    // while open.
                    if (OpenedFoldouts.Add(instanceInfo))
                    {
                        classInfo.OnFoldoutOpen?.Invoke(instance, null);
                    }
                    method.Invoke(instance, null);
                }
                else if (OpenedFoldouts.Remove(instanceInfo))
                {
                    classInfo.OnFoldoutClose?.Invoke(instance, null);
                }
            }
            else
            {
                method.Invoke(instance, null);
            }
        }

        return changed;
    }

    /// <summary>
    /// Shows the button in the style for the current state. A click flips the state, and the new
    /// state is returned.
    /// </summary>
    private bool DrawFoldoutControl(string title, bool open)
    {
        if (GUILayout.Button(title, open ? DebugPanel.CloseButtonStyle : DebugPanel.OpenButtonStyle))
        {
            open = !open;
        }
        return open;
    }

    /// <summary>
    /// The button is drawn disabled when the member is not a method, for example a DebugButton on a
    /// field. Pressing an enabled button invokes the method with the attribute's Parameters and
    /// counts as a change.
    /// </summary>
    private bool DrawButtonEntry(Entry entry, object instance)
    {
        MethodInfo method = entry.MemberInfo as MethodInfo;
        using (new GuiEnable(method != null))
        {
            if (GUILayout.Button(entry.DebugButton.Name) && method != null)
            {
                method.Invoke(instance, entry.DebugButton.Parameters);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Draws one member row in stages: first layout attributes, then the live value, then the
    /// control or read-only display, then the write-back. Delayed members write back only when the
    /// mouse is released.
    /// </summary>
    private bool DrawMemberEntry(Entry entry, object instance)
    {
        bool delayed = false;

        // Handle attributes that affect parameters or drawing
        foreach (Attribute attr in entry.Attributes)
        {
            // Delayed only marks the member for deferred writing, while Header, DebugHeader and
            // Space add layout before the row.
            if (attr is DelayedAttribute)
            {
                delayed = true;
            }
            else if (attr is HeaderAttribute)
            {
                GUILayout.Space(10);
                DrawHeader((attr as HeaderAttribute).header);
            }
            else if (attr is DebugHeader)
            {
                GUILayout.Space(10);
                DrawHeader((attr as DebugHeader).Text);
            }
            else if (attr is SpaceAttribute)
            {
                GUILayout.Space((attr as SpaceAttribute).height);
            }
        }

        MemberInfo member = entry.MemberInfo;
        // The value is read from the member on every GUI pass, so the row follows the live state
        // unless a delayed edit is in progress.
        object value = member.GetValue(instance);

        // The event type is captured before any control draws, because a control that handles the
        // event marks it Used. Comparing afterwards shows whether this row consumed a MouseDown or
        // MouseUp.
        EventType eventType = Event.current.type;

        // While this member is being dragged, the pending value is shown instead of the member's
        // still-unchanged value.
        if (delayed && entry == DelayedEntry)
        {
            value = DelayedValue;
        }

        bool changed = false;

        using (new GuiHorizontal())
        {
            Type memberType = entry.GetMemberType();
            bool handled = false;

            if (entry.Writeable)
            {
                GUILayout.Label(member.Name, GUILayout.Width(ItemLabelWidth));
                changed = MemberControls(instance, entry, ref value);
                handled = true;
            }

            // While this entry is the active delayed edit, a change only updates DelayedValue and
            // is not reported. Any other change is written to the member at once.
            if (changed)
            {
                if (entry == DelayedEntry)
                {
                    DelayedValue = value;
                    changed = false;
                }
                else
                {
                    member.SetValue(instance, value);
                }
            }

            if (!handled)
            {
                // The check uses the declared member type, but DrawSubclass renders with the
                // value's runtime type. A null value always falls through to the plain text
                // display.
                if (value != null && ClassInfos.ContainsKey(memberType))
                {
                    // The value string is the runtime type name followed by the hash code as eight
                    // hex digits; for example, a hash of 255 shows as 0x000000FF.
                    string valueString = "{0} 0x{1:X8}".Args(value.GetType(), value.GetHashCode());
                    changed |= DrawSubclass(member.Name, valueString, value, true);
                }
                else
                {
                    GUILayout.Label(member.Name, GUILayout.Width(ItemLabelWidth));
                    GUILayout.Label(ValueUtils.ToString(value));
                    GUILayout.FlexibleSpace();
                }
            }
        }

        bool eventUsed = Event.current.type == EventType.Used;

        // Only Delayed members take this path. For a slider dragged from 1 to 5, the consumed
        // MouseDown records the entry. The drag passes that follow only update DelayedValue, and
        // the consumed MouseUp writes 5 once and reports the change.
        if (delayed)
        {
            if (eventUsed)
            {
                // Adopted this idiom to cope with Unity's way of doing interactions:
                if (eventType == EventType.MouseDown)
                {
                    DelayedEntry = entry;
                    DelayedValue = value;
                }
                else if (eventType == EventType.MouseUp)
                {
                    DelayedEntry = null;
                    member.SetValue(instance, value);
                    changed = true;
                }
            }
        }

        return changed;
    }

    /// <summary>
    /// Picks an editor in a fixed order. First comes a registered or DebugEdit CallRenderer. Next,
    /// a TypeControl is looked up on the runtime type and its base types, or on the declared type
    /// when the value is null. Failing both, an error label is shown and false returned.
    /// </summary>
    private bool MemberControls(object instance, Entry entry, ref object value)
    {
        MemberInfo member = entry.MemberInfo;

        CallRenderer renderer = null;
        if(!MemberRenderers.TryGetValue(member, out renderer))
        {
            // The result is cached even when it is null, so GetRenderer runs once per member
            // rather than once per pass.
            MemberRenderers[member] = renderer = entry.GetRenderer();
        }

        if (renderer != null)
        {
            return renderer.Edit(instance, member, ref value);
        }

        // Search up the class hierarchy to find a control
        for (Type type = (value != null ? value.GetType() : entry.GetMemberType()); type != null; type = type.BaseType)
        {
            TypeControl control = null;
            if (TypeControls.TryGetValue(type, out control))
            {
                // entry.Settings is passed by reference, so a control can keep per-member state,
                // such as a step size, across passes.
                return control(ref value, ref entry.Settings, entry.Attributes);
            }
        }

        GUILayout.Label("Don't know how to edit {0} value!".Args(value != null ? value.GetType() : entry.GetMemberType()), ErrorLabel);
        return false;
    }

    /// <summary>
    /// Draws a nested object as a collapsible block whose open state is keyed by its hash code.
    /// Open, it draws a framed title row that closes on click and the object's own entries beneath
    /// it. Closed, it draws a single title row that opens on click.
    /// </summary>
    private bool DrawSubclass(string name, string valueString, object value, bool recursive)
    {
        bool changed = false;

        if (OpenedSubclasses.Contains(value.GetHashCode()))
        {
            // Just do baseline controls - enough to enable expandable sub-controls
            using (new GuiVertical(DebugPanel.CloseButtonStyle))
            {
                using (new GuiHorizontal())
                {
                    bool close = false;

                    close |= GUILayout.Button(name, DebugPanel.TitleStyle, GUILayout.Width(ItemLabelWidth));
                    close |= GUILayout.Button(valueString, DebugPanel.TitleStyle, GUILayout.ExpandWidth(true));

                    if (close)
                    {
                        OpenedSubclasses.Remove(value.GetHashCode());
                    }
                }

                // The nested object renders with its runtime type, so a derived value uses the
                // derived type's class information when there is any.
                changed = RenderDebuggableClass(value, value.GetType(), recursive);
            }
        }
        else
        {
            using (new GuiHorizontal(DebugPanel.OpenButtonStyle))
            {
                bool open = false;

                open |= GUILayout.Button(name, DebugPanel.TitleStyle, GUILayout.Width(ItemLabelWidth));
                open |= GUILayout.Button(valueString, DebugPanel.TitleStyle, GUILayout.ExpandWidth(true));

                if (open)
                {
                    OpenedSubclasses.Add(value.GetHashCode());
                }
            }
        }

        return changed;
    }

	/// <summary>
	/// Decides whether an entry belongs to the static or the instance lists. A property is judged
	/// by its getter, or by its setter when it has no getter, with non-public accessors included.
	/// Other member kinds log an error and count as instance members.
	/// </summary>
	private static bool MemberIsStatic(MemberInfo member)
	{
		if(member is FieldInfo)
		{
            return (member as FieldInfo).IsStatic;
		}
        else if (member is PropertyInfo)
        {
            PropertyInfo prop = member as PropertyInfo;
            MethodInfo getMethod = prop.GetGetMethod(true);
            MethodInfo setMethod = prop.GetSetMethod(true);
            return (getMethod != null) 
                 ? getMethod.IsStatic
                 : setMethod.IsStatic;

        }
        else if (member is MethodInfo)
        {
            return (member as MethodInfo).IsStatic;
        }
        else
        {
            Error("Unsupported member info type {0}", member.GetType());
            return false;
        }
	}

    /// <summary>
    /// Only literal (const) fields are rejected among fields. Properties need a setter, methods are
    /// never writable, and other member kinds log an error and return false.
    /// </summary>
    private static bool MemberIsWritable(MemberInfo member)
    {
        if (member is FieldInfo)
        {
            return !(member as FieldInfo).IsLiteral;
        }
        else if (member is PropertyInfo)
        {
            return (member as PropertyInfo).CanWrite;
        }
        else if (member is MethodInfo)
        {
            return false;
        }
        else
        {
            Error("Unsupported member info type {0}", member.GetType());
            return false;
        }
    }

    /// <summary>
    /// Walks the type and its base classes up to object, comparing generic definitions. For
    /// example, for class Foo : SingletonBehaviour&lt;Foo&gt;, Foo itself is not generic, but its
    /// base SingletonBehaviour&lt;Foo&gt; has the definition SingletonBehaviour&lt;&gt;, so the
    /// result is true.
    /// </summary>
    private static bool GenericIsSubclassOf(Type subclass, Type target)
    {
        while (subclass != null && subclass != typeof(object))
        {
            if (subclass.IsGenericType)
            {
                if (subclass.GetGenericTypeDefinition() == target)
                {
                    return true;
                }
            }
            else
            {
                if (subclass == target)
                {
                    return true;
                }
            }

            subclass = subclass.BaseType;
        }

        return false;
    }

    /// <summary>
    /// Logging helpers that format the message with Args and tag it with the debug panel topic.
    /// </summary>
    private static void Info(string format, params object[] args)
    {
        Debug.Log(Topic.DebugPanel, format.Args(args));
    }

    private static void Warn(string format, params object[] args)
    {
        Debug.LogWarning(Topic.DebugPanel, format.Args(args));
    }

    private static void Error(string format, params object[] args)
    {
        Debug.LogError(Topic.DebugPanel, format.Args(args));
    }

    /// <summary>
    /// Public wrapper that boxes the bool, runs the shared toggle control, and unboxes the result
    /// back into value.
    /// </summary>
    public static bool RenderBoolField(ref bool value)
    {
        object obj = value;
        object data = null;
        bool result = RenderBoolField(ref obj, ref data, null);
        value = (bool)obj;
        return result;
    }

    /// <summary>
    /// Settings and attributes are ignored. The result is true only when the toggle state differs
    /// from the input.
    /// </summary>
    private static bool RenderBoolField(ref object value, ref object settings, List<Attribute> attributes)
    {
        bool input = (bool)value;
        bool result = GUILayout.Toggle(input, string.Empty);
        value = result;
        return (input != result);
    }


    /// <summary>
    /// A change is detected by comparing the old and new string references, not their contents.
    /// </summary>
    private static bool RenderStringField(ref object value, ref object settings, List<Attribute> attributes)
    {
        object oldValue = value;
        value = GUILayout.TextField(value as string);
        return (value != oldValue);
    }

    /// <summary>
    /// Boxes the enum for the shared button row and writes back only when a different value was
    /// chosen.
    /// </summary>
    public static bool RenderEnumField<TEnum>(ref TEnum value)
        where TEnum : struct
    {
        object box = (object)value;
        object data = null;
        if (RenderEnumField(ref box, ref data, null))
        {
            value = (TEnum)box;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Draws one button per value of the enum's runtime type, with the current value's button
    /// disabled. Clicking a button selects that value, so value must be a non-null boxed enum.
    /// </summary>
    private static bool RenderEnumField(ref object value, ref object settings, List<Attribute> attributes)
    {
        bool modified = false;

        Type enumType = value.GetType();

        foreach (Enum choice in EnumUtils.GetValues(enumType))
        {
            using (new GuiEnable(!value.Equals(choice)))
            {
                if (GUILayout.Button(choice.ToString()))
                {
                    value = choice;
                    modified = true;
                }
            }
        }

        return modified;
    }

    /// <summary>
    /// The first Range or Slider attribute found turns the field into a slider between its min and
    /// max. With neither attribute, a stepper with an adjustable step is drawn instead.
    /// </summary>
    private static bool RenderIntegerField(ref object obj, ref object settings, List<Attribute> attributes)
    {
        // Get a nicer min/max if possible
        foreach (Attribute attr in attributes)
        {
            RangeAttribute range = attr as RangeAttribute;
            if (range != null)
            {
                int val = (int)obj;
                bool modified = RenderIntegerSlider(ref val, range.min, range.max);
                obj = val;
                return modified;
            }
            SliderAttribute slider = attr as SliderAttribute;
            if (slider != null)
            {
                int val = (int)obj;
                bool modified = RenderIntegerSlider(ref val, slider.min, slider.max);
                obj = val;
                return modified;
            }
        }

        // No nice max slider, fall back to buttons
        return RenderIntegerButtons(ref obj, ref settings);
    }

    /// <summary>
    /// The step size is kept in the entry's settings as a boxed int and starts at 1. It moves by
    /// powers of ten between 1 and 1,000,000,000, with "&lt;&lt;" disabled at 1 and "&gt;&gt;"
    /// disabled at the top.
    /// </summary>
    private static bool RenderIntegerButtons(ref object obj, ref object settings)
    {
        int value = (int)obj;
        bool modified = false;
        int increment = (int)(settings ?? 1);

        using (new GuiHorizontal())
        {
            using (new GuiEnable(value > int.MinValue))
            {
                if (GUILayout.Button("  -  ", GUILayout.Width(50)))
                {
                    // The decrement is capped so the result never goes below int.MinValue. For
                    // example, with value = int.MinValue + 3 and a step of 10, int.MinValue -
                    // value is -3, so dec becomes 3 and value lands exactly on int.MinValue.
                    int dec = (value >= 0)
                            ? increment
                            : Math.Min(increment, -(int.MinValue - value));
                    value -= dec;
                    modified = true;
                }
            }

            GUILayout.Label(value.ToString("N0"), CentredLabel, GUILayout.MinWidth(150));

            using (new GuiEnable(value < int.MaxValue))
            {
                if (GUILayout.Button("  +  ", GUILayout.Width(50)))
                {
                    // Likewise the increment is capped at the distance to int.MaxValue. With value
                    // = int.MaxValue - 2 and a step of 100, inc becomes 2.
                    int inc = (value <= 0)
                            ? increment
                            : Math.Min(increment, int.MaxValue - value);
                    value += inc;
                    modified = true;
                }
            }

            GUILayout.Space(5);

            using (new GuiEnable(increment > 1))
            {
                if (GUILayout.Button("  <<  ", GUILayout.Width(50)))
                {
                    increment /= 10;
                    settings = increment;
                }
            }

            GUILayout.Label("±{0:N0}".Args(increment), CentredLabel, GUILayout.MinWidth(150));

            using (new GuiEnable(increment < 1000000000))
            {
                if (GUILayout.Button("  >>  ", GUILayout.Width(50)))
                {
                    increment *= 10;
                    settings = increment;
                }
            }

            GUILayout.FlexibleSpace();
        }

        obj = value;
        return modified;
    }

    /// <summary>
    /// The slider's float is rounded to the nearest int. The label shows the value from before this
    /// pass, with thousands separators. The result is true only when the rounded value differs.
    /// </summary>
    public static bool RenderIntegerSlider(ref int value, float min, float max)
    {
        int newvalue = 0;

        using (new GuiHorizontal())
        {
            using (new GuiVertical())
            {
                // The space inside a vertical group pushes the slider down so that it sits level
                // with the label beside it.
                GUILayout.Space(10);
                newvalue = Mathf.RoundToInt(GUILayout.HorizontalSlider(value, min, max));
            }
            GUILayout.Label(value.ToString("N0"), RightLabel, GUILayout.Width(100));
        }

        if (newvalue == value)
        {
            return false;
        }

        value = newvalue;
        return true;
    }

    /// <summary>
    /// Same pattern as the integer field: the first Range or Slider attribute gives a slider,
    /// otherwise a stepper is drawn.
    /// </summary>
    private static bool RenderFloatField(ref object obj, ref object settings, List<Attribute> attributes)
    {
        // Get a nicer min/max if possible
        foreach (Attribute attr in attributes)
        {
            RangeAttribute range = attr as RangeAttribute;
            if (range != null)
            {
                float val = (float)obj;
                bool modified = RenderFloatSlider(ref val, range.min, range.max);
                obj = val;
                return modified;
            }
            SliderAttribute slider = attr as SliderAttribute;
            if (slider != null)
            {
                float val = (float)obj;
                bool modified = RenderFloatSlider(ref val, slider.min, slider.max);
                obj = val;
                return modified;
            }
        }

        // No nice max slider, fall back to buttons
        return RenderFloatButtons(ref obj, ref settings);
    }

    /// <summary>
    /// The float stepper keeps a boxed float step in settings, starting at 1. Unlike the integer
    /// version, it has no limits on the value or on the step being divided or multiplied by ten.
    /// </summary>
    private static bool RenderFloatButtons(ref object obj, ref object settings)
    {
        float value = (float)obj;
        bool modified = false;
        float increment = (float)(settings ?? 1f);

        using (new GuiHorizontal())
        {
            if (GUILayout.Button("  -  ", GUILayout.Width(50)))
            {
                value -= increment;
                modified = true;
            }

            // Max width isn't quite enough to fit the full precision value
            GUILayout.Label(value.ToString(), CentredLabel, GUILayout.ExpandWidth(true), GUILayout.MinWidth(100));

            if (GUILayout.Button("  +  ", GUILayout.Width(50)))
            {
                value += increment;
                modified = true;
            }

            GUILayout.Space(5);

            if (GUILayout.Button("  <<  ", GUILayout.Width(50)))
            {
                increment /= 10;
                settings = increment;
            }

            GUILayout.Label(string.Format("+{0}", increment), CentredLabel, GUILayout.ExpandWidth(true), GUILayout.MinWidth(100));

            if (GUILayout.Button("  >>  ", GUILayout.Width(50)))
            {
                increment *= 10;
                settings = increment;
            }

            GUILayout.FlexibleSpace();
        }

        obj = value;
        return modified;
    }

    /// <summary>
    /// Returns true whenever the slider's float differs exactly from the input. The label shows the
    /// value from before this pass, to three decimals.
    /// </summary>
    public static bool RenderFloatSlider(ref float value, float min, float max)
    {
        float newvalue = 0;

        using (new GuiHorizontal())
        {
            using (new GuiVertical())
            {
                GUILayout.Space(10);
                newvalue = GUILayout.HorizontalSlider(value, min, max);
            }
            GUILayout.Label(value.ToString("F3"), RightLabel, GUILayout.Width(100));
        }

        if (newvalue == value)
        {
            return false;
        }

        value = newvalue;
        return true;
    }

    /// <summary>
    /// The double editor ignores attributes and always draws the stepper, with a boxed double step
    /// in settings that starts at 1.
    /// </summary>
    private static bool RenderDoubleField(ref object obj, ref object settings, List<Attribute> attributes)
    {
        double value = (double)obj;
        bool modified = false;
        double increment = (double)(settings ?? 1d);

        GUILayoutOption[] buttonOptions = new[] { GUILayout.Width(50) };
        GUILayoutOption[] labelOptions =  new[] { GUILayout.ExpandWidth(true), GUILayout.MinWidth(100) };

        using (new GuiHorizontal())
        {
            if (GUILayout.Button("  -  ", buttonOptions))
            {
                value -= increment;
                modified = true;
            }

            // Max width isn't quite enough to fit the full precision value
            GUILayout.Label(value.ToString(), CentredLabel, labelOptions);

            if (GUILayout.Button("  +  ", buttonOptions))
            {
                value += increment;
                modified = true;
            }

            GUILayout.Space(5);

            if (GUILayout.Button("  <<  ", buttonOptions))
            {
                increment /= 10;
                settings = increment;
            }

            GUILayout.Label(string.Format("+{0}", increment), CentredLabel, labelOptions);

            if (GUILayout.Button("  >>  ", buttonOptions))
            {
                increment *= 10;
                settings = increment;
            }

            GUILayout.FlexibleSpace();
        }

        obj = value;
        return modified;
    }

    /// <summary>
    /// Shows the formatted time with a "zero" button, which is disabled when the time is already
    /// zero, plus buttons that add or subtract one day, hour, minute or second. Results below zero
    /// are allowed. The value is written back only when a button was pressed.
    /// </summary>
    private static bool RenderTimeSpanField(ref object value, ref object settings, List<Attribute> attributes)
    {
        bool modified = false;

        TimeSpan time = (TimeSpan)value;
        TimeSpan zero = new TimeSpan();

        using (new GuiVertical())
        {
            using (new GuiHorizontal())
            {
                GUILayout.Space(60);
                using (new GuiHorizontal(GuiAlign.Centre, GUILayout.Width(250)))
                {
                    GUILayout.Label(time.Format());
                }
                using (new GuiEnable(time != zero))
                {
                    if (GUILayout.Button("zero", GUILayout.Width(60)))
                    {
                        time = zero;
                        modified = true;
                    }
                }
            }

            using (new GuiHorizontal(GuiAlign.Left))
            {
                var width = GUILayout.Width(40);

                if (GUILayout.Button("-d", width))
                {
                    time -= TimeSpan.FromDays(1);
                    modified = true;
                }
                if (GUILayout.Button("-h", width))
                {
                    time -= TimeSpan.FromHours(1);
                    modified = true;
                }
                if (GUILayout.Button("-m", width))
                {
                    time -= TimeSpan.FromMinutes(1);
                    modified = true;
                }
                if (GUILayout.Button("-s", width))
                {
                    time -= TimeSpan.FromSeconds(1);
                    modified = true;
                }
                GUILayout.Space(20);
                if (GUILayout.Button("+s", width))
                {
                    time += TimeSpan.FromSeconds(1);
                    modified = true;
                }
                if (GUILayout.Button("+m", width))
                {
                    time += TimeSpan.FromMinutes(1);
                    modified = true;
                }
                if (GUILayout.Button("+h", width))
                {
                    time += TimeSpan.FromHours(1);
                    modified = true;
                }
                if (GUILayout.Button("+d", width))
                {
                    time += TimeSpan.FromDays(1);
                    modified = true;
                }
            }
        }

        if (modified)
        {
            value = time;
        }

        return modified;
    }
    
    enum EntryType
    {
        Member,
        Button,
    }

    /// <summary>
    /// Contract for type editors. obj holds the value in and out. settings is per-entry state that
    /// starts null and persists between passes. attributes are the member's remaining attributes.
    /// The return value is true when the value was changed.
    /// </summary>
    public delegate bool TypeControl(ref object obj, ref object settings, List<System.Attribute> attributes);

    /// <summary>
    /// Splits a debuggable type's display into static and instance parts. For static-only classes,
    /// instance entries are silently dropped and instance manual GUI methods are dropped with a
    /// warning.
    /// </summary>
    class ClassInfo
    {
        public readonly bool StaticOnly;

        /// <summary>
        /// A static member whose value is a single instance or an IEnumerable of instances;
        /// FindInstances reads it with a null target.
        /// </summary>
        public System.Reflection.MemberInfo InstanceMember;

        public string OnSectionOpenDescription;
        public Action OnSectionOpen;
        public string OnSectionCloseDescription;
        public Action OnSectionClose;

        /// <summary>
        /// Instance methods invoked with the owning instance when one of its foldouts opens or
        /// closes.
        /// </summary>
        public MethodInfo OnFoldoutOpen;
        public MethodInfo OnFoldoutClose;

        private List<Entry> StaticEntries;
        private List<Entry> InstanceEntries;

        private List<KeyValuePair<MethodInfo, DebugPanelRender>> StaticManualGuiMethods;
        private List<KeyValuePair<MethodInfo, DebugPanelRender>> InstanceManualGuiMethods;

        public ClassInfo(Type targetType, bool staticOnly)
        {
            this.TargetType = targetType;
            this.StaticOnly = staticOnly;

            Instances = new List<object>();
            StaticEntries = new List<Entry>();
            InstanceEntries = new List<Entry>();
            StaticManualGuiMethods = new List<KeyValuePair<MethodInfo, DebugPanelRender>>();
            InstanceManualGuiMethods = new List<KeyValuePair<MethodInfo, DebugPanelRender>>();
        }

        public bool HasStaticInfo
        {
           get { return StaticEntries.Count > 0 || StaticManualGuiMethods.Count > 0; }
        }

        public bool HasInstanceInfo
        {
            get { return InstanceEntries.Count > 0 || InstanceManualGuiMethods.Count > 0;  }
        }

        public List<object> Instances { get; private set; }
        public Type TargetType { get; private set; }

        /// <summary>
        /// Summary for the section header: a text and a flag. Static-only classes give ("static",
        /// true). Classes with static info give "static &amp; " plus the instance text, and true.
        /// Otherwise the instance text is given, flagged true only when at least one instance is
        /// known. "??? instances" appears when there is no accessor.
        /// </summary>
        public KeyValuePair<string, bool> GetInfo()
        {
            if (StaticOnly)
            {
                return new KeyValuePair<string, bool>("static", true);
            }
            else
            {
                int instances = Instances.Count;
                string instancesString = InstanceMember != null ? instances.Item("instance") : "??? instances";
                if (HasStaticInfo)
                {
                   return new KeyValuePair<string, bool>("static & {0}".Args(instancesString), true);
                }
                else
                {
                    return new KeyValuePair<string, bool>(instancesString, instances > 0);
                }
            }
        }

        public void AddEntry(MemberInfo member, bool editable, Attribute[] attributes)
        {
            AddEntry(new Entry(member, editable, attributes));
        }

        public void AddEntry(MemberInfo member, DebugButton debugButton)
        {
            AddEntry(new Entry(member, debugButton));
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<Entry> GetEntries(bool wantStatic)
        {
            return wantStatic ? StaticEntries : InstanceEntries;
        }

        public void AddManualGuiMethod(MethodInfo method, DebugPanelRender attr)
        {
            if (method.IsStatic)
            {
                StaticManualGuiMethods.Add(new KeyValuePair<MethodInfo, DebugPanelRender>(method, attr));
            }
            else if (StaticOnly)
            {
                Warn("Ignoring instance manual GUI method {0} for static-only debuggable class {1}", method.Name, TargetType.Name(true));
            }
            else
            {
                InstanceManualGuiMethods.Add(new KeyValuePair<MethodInfo, DebugPanelRender>(method, attr));
            }
        }

        public List<KeyValuePair<MethodInfo, DebugPanelRender>> GetManualGuiMethods(bool wantStatic)
        {
            return wantStatic ? StaticManualGuiMethods : InstanceManualGuiMethods;
        }

        /// <summary>
        /// Re-reads the accessor and rebuilds Instances. A null value clears the list. A value of
        /// exactly TargetType becomes the only instance. Otherwise the value is enumerated as an
        /// IEnumerable of TargetType or one of its base types. Instances added since the last call
        /// and those gone since then are logged.
        /// </summary>
        public void FindInstances()
        {
            if (StaticOnly || InstanceMember == null)
            {
                return;
            }
            object instance = InstanceMember.GetValue(null);

            if(instance == null)
            {
                int count = Instances.Count;
                if (count > 0)
                {
                    Info("{0} of {1} got destroyed", count.Item("instance"), TargetType.Name(true));
                    Instances.Clear();
                }
                return;
            }

            List<object> newInstances = new List<object>();

            Type instanceType = instance.GetType();

            if (instanceType == TargetType)
            {
                newInstances.Add(instance);
            }
            else
            {
                Type type = TargetType;
                for (; type != null; type = type.BaseType)
                {
                    // For example, with TargetType Enemy deriving from Unit, the loop tries
                    // IEnumerable<Enemy>, then IEnumerable<Unit>, and so on up to
                    // IEnumerable<object>, and stops at the first one the value implements.
                    Type generic = typeof(IEnumerable<>).MakeGenericType(type);
                    if (generic.IsAssignableFrom(instanceType))
                    {
                        // Iterate and append to newInstances
                        IEnumerator iterator = (IEnumerator)generic.GetMethod("GetEnumerator").Invoke(instance, null);
                        while (iterator.MoveNext())
                        {
                            object value = iterator.Current;
                            newInstances.Add(value);
                        }
                        break;
                    }
                }

                // When no match was found, newInstances is empty, so every previous instance is
                // logged as gone and Instances ends up empty.
                if (type == null)
                {
                    Warn("Got bad type {0} when trying to find {1} instance(s)", instanceType.Name(true), TargetType.Name(true));
                }
            }

            // The old list is consumed while matching, so whatever remains in it afterwards is
            // exactly the set of instances that disappeared. Matching uses each object's Equals.
            List<object> oldInstances = Instances;
            Instances = new List<object>();

            foreach (object newInstance in newInstances)
            {
                Instances.Add(newInstance);

                if (oldInstances.Contains(newInstance))
                {
                    oldInstances.Remove(newInstance);
                }
                else
                {
                    Info("Found new instance: {0}", ValueUtils.ToString(newInstance));
                }
            }

            foreach (object oldInstance in oldInstances)
            {
                Info("Old {0} instance went away: {1}", TargetType.Name(true), ValueUtils.ToString(oldInstance));
            }
        }

        /// <summary>
        /// Static members always go to the static list, while instance members are silently dropped
        /// for static-only classes.
        /// </summary>
        private void AddEntry(Entry entry)
        {
            if (DebuggableClassRenderer.MemberIsStatic(entry.MemberInfo))
            {
                StaticEntries.Add(entry);
            }
            else if (!StaticOnly)
            {
                InstanceEntries.Add(entry);
            }
        }
    }

    /// <summary>
    /// Key type for OpenedFoldouts. As a struct it uses value equality over both fields, so the
    /// same instance hash and method always find the same entry.
    /// </summary>
    struct FoldoutInstance
    {
        public int InstanceHash;
        public MethodInfo Method;

        public FoldoutInstance(int hash, MethodInfo method)
        {
            InstanceHash = hash;
            Method = method;
        }
    }

    /// <summary>
    /// One row of the display: either a member with its attributes and optional custom renderer
    /// type, or a button. Settings is mutable per-row state that the type controls own.
    /// </summary>
    class Entry
    {
        public EntryType Type;
        public DebugButton DebugButton;
        public MemberInfo MemberInfo;
        public List<Attribute> Attributes;
        public Type RendererType;
        public bool Writeable;
        public object Settings;

        /// <summary>
        /// DebugView attributes are discarded. DebugEdit only records its renderer type. Every
        /// other attribute is kept for layout and controls. The row is editable only when the
        /// attribute allows it and the member itself is writable.
        /// </summary>
        public Entry(MemberInfo memberInfo, bool editable, Attribute[] attributes)
        {
            Type = EntryType.Member;
            MemberInfo = memberInfo;
            Attributes = new List<Attribute>();
            foreach (Attribute attr in attributes)
            {
                if (attr is DebugView)
                {
                    // skip
                }
                else if (attr is DebugEdit)
                {
                    RendererType = (attr as DebugEdit).RendererType;
                }
                else
                {
                    Attributes.Add(attr);
                }
            }
            Writeable = editable && DebuggableClassRenderer.MemberIsWritable(memberInfo);
        }

        public Entry(MemberInfo memberInfo, DebugButton debugButton)
        {
            Type = EntryType.Button;
            MemberInfo = memberInfo;
            this.DebugButton = debugButton;
        }
        /// <summary>
        /// Builds a new CallRenderer on each call, or returns null when there is no DebugEdit;
        /// MemberControls caches the result per member.
        /// </summary>
        public CallRenderer GetRenderer()
        {
            if (RendererType == null)
            {
                return null;
            }

            return new CallRenderer(RendererType, MemberInfo);
        }

        /// <summary>
        /// Gives the type that a member's value has: the field type, the property type, or a
        /// method's return type. Other member kinds log an error and return null.
        /// </summary>
        public Type GetMemberType()
        {
            switch (MemberInfo.MemberType)
            {
            case MemberTypes.Field:
                return (MemberInfo as FieldInfo).FieldType;

            case MemberTypes.Property:
                return (MemberInfo as PropertyInfo).PropertyType;

            case MemberTypes.Method:
                return (MemberInfo as MethodInfo).ReturnType;

            default:
                DebuggableClassRenderer.Error("Unsupported member type {0}", MemberInfo.MemberType);
                return null;
            }
        }
    }
}
