// What the Player shows of the phone's screen and how it touches it: the visible texts and buttons of
// the active UI (uGUI and IMGUI), a tap on a button by its hierarchy path, and fingers held or moved on
// the screen from an object's centre.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class PhoneScreen
{
    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static List<Transform> Roots()
    {
        List<Transform> roots = new List<Transform>();
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            if (t.parent == null)
            {
                roots.Add(t);
            }
        }
        roots.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
        return roots;
    }

    // The active objects in the order that show goes through them: the roots in the order they were made,
    // each tree depth first.
    static List<Transform> InShowOrder()
    {
        List<Transform> objects = new List<Transform>();
        foreach (Transform root in Roots())
        {
            objects.AddRange(root.GetComponentsInChildren<Transform>());
        }
        return objects;
    }

    // Whether show lists the object by its path, as a button.
    static bool Listed(Transform t)
    {
        Selectable selectable = t.GetComponent<Selectable>();
        return selectable != null && selectable.enabled;
    }

    // The open screen, popups and overlays (as the screen manager marks them), their visible texts and
    // buttons, and what IMGUI drew in the last frame. A closed screen shows nothing.
    public static void Show(TextWriter output)
    {
        foreach (Transform root in Roots())
        {
            ShowTree(root, output);
        }
        foreach (GUIItem item in GUIRecord.Items)
        {
            if (item.Kind == GUIItemKind.Button || item.Kind == GUIItemKind.Toggle || item.Text.Length > 0)
            {
                output.WriteLine("  gui " + item.Kind.ToString().ToLower() + " \"" + item.Text + "\"");
            }
        }
    }

    static void ShowTree(Transform t, TextWriter output)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        HutchScreenBase screen = t.GetComponent<HutchScreenBase>();
        if (screen != null)
        {
            if (!screen.IsOpen)
            {
                return;
            }
            string kind = screen.IsPopup ? "popup " : screen.IsOverlay ? "overlay " : "screen ";
            output.WriteLine(kind + screen.GetType().Name + " (" + PathOf(t) + ")");
        }
        Text text = t.GetComponent<Text>();
        string shown = text == null ? null : text.text ?? Drawn(t.GetComponent<CanvasRenderer>());
        if (text != null && text.enabled && !string.IsNullOrEmpty(shown))
        {
            output.WriteLine("  \"" + shown.Replace("\n", " ") + "\"");
        }
        if (Listed(t))
        {
            output.WriteLine("  [" + (t.GetComponent<Selectable>().interactable ? "button" : "disabled") + "] " + PathOf(t));
        }
        foreach (Transform child in t)
        {
            ShowTree(child, output);
        }
    }

    // What a text that gives no string (TextFloat builds its own quads) drew: each quad's uvs name its glyph.
    static string Drawn(CanvasRenderer renderer)
    {
        Vector2[] uv = renderer == null || renderer.GetMesh() == null ? new Vector2[0] : renderer.GetMesh().uv;
        char[] glyphs = new char[uv.Length / 4];
        for (int i = 0; i < glyphs.Length; i++)
        {
            glyphs[i] = (char)uv[i * 4].x;
        }
        return new string(glyphs);
    }

    // The active object at this hierarchy path, or at the only path that ends so, on no closed screen;
    // PATH#N is the Nth of the objects that show lists at that same path, in its order.
    public static GameObject Find(string path)
    {
        int nth;
        bool counted = Counted(ref path, out nth);
        GameObject found = null;
        int ends = 0;
        foreach (Transform t in InShowOrder())
        {
            HutchScreenBase screen = t.GetComponentInParent<HutchScreenBase>();
            if (screen != null && !screen.IsOpen)
            {
                continue;
            }
            string full = PathOf(t);
            if (full == path && (!counted || Listed(t)) && --nth == 0)
            {
                return t.gameObject;
            }
            if (full.EndsWith("/" + path))
            {
                found = ++ends == 1 ? t.gameObject : null;
            }
        }
        return found;
    }

    // A path or text ending in #N: that ending taken off, and N (else 1).
    static bool Counted(ref string path, out int nth)
    {
        int hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth))
        {
            path = path.Substring(0, hash);
            return true;
        }
        nth = 1;
        return false;
    }

    // Presses and releases a finger on the object, as the event system sends it to the first handler
    // up the hierarchy; else clicks the IMGUI button showing that text (TEXT#N: the Nth button or toggle
    // showing it, in show's order).
    public static bool Tap(string path)
    {
        GameObject target = Find(path);
        if (target != null)
        {
            PointerEventData data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
            return true;
        }
        GUIItem item = GUIRecord.Find(path);
        string text = path;
        int nth;
        if (item == null && Counted(ref text, out nth))
        {
            foreach (GUIItem drawn in GUIRecord.Items)
            {
                if ((drawn.Kind == GUIItemKind.Button || drawn.Kind == GUIItemKind.Toggle) && drawn.Text == text && --nth == 0)
                {
                    item = drawn;
                }
            }
        }
        if (item != null)
        {
            GUIRecord.Click(item.Rect.center);
            PlayerLoop.RunFrames(2);
            return true;
        }
        return false;
    }

    // The screen point at the centre of the object's rectangle, where a finger on it lands (a canvas's
    // world units are the screen's pixels).
    public static bool CentreOf(string path, out Vector2 centre)
    {
        GameObject target = Find(path);
        RectTransform rect = target != null ? target.transform as RectTransform : null;
        centre = rect != null ? (Vector2)rect.TransformPoint(rect.rect.center) : Vector2.zero;
        return rect != null;
    }

    // Fingers on the phone's screen, one frame each: down at places(0), then at places(frame) (moved, or
    // still) while frame is below frames, and lifted where they last were. The event system and the game
    // read them from Input's touches.
    public static void Fingers(int frames, Func<int, Vector2[]> places)
    {
        Vector2[] last = places(0);
        for (int frame = 0; frame <= frames; frame++)
        {
            Vector2[] at = frame < frames ? places(frame) : last;
            Touch[] touches = new Touch[at.Length];
            for (int i = 0; i < at.Length; i++)
            {
                TouchPhase phase = frame == 0 ? TouchPhase.Began : frame == frames ? TouchPhase.Ended : at[i] != last[i] ? TouchPhase.Moved : TouchPhase.Stationary;
                touches[i] = new Touch { fingerId = i, position = at[i], deltaPosition = at[i] - last[i], deltaTime = PlayerLoop.k_frameTime, phase = phase, tapCount = 1 };
            }
            Input.SetTouches(touches);
            PlayerLoop.RunFrames(1);
            last = at;
        }
        Input.SetTouches();
    }
}
