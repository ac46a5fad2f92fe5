/*
 * IDisposable scopes that change one piece of global IMGUI state on construction and put the saved
 * value back on Dispose.
 */
using System;
using System.Reflection;
using UnityEngine;

public class GuiDepth : IDisposable {
    int Original;

    public GuiDepth(int depth, bool absolute = false) {
        Original = GUI.depth;
        // Relative by default: depth 1 on an original of 2 gives 3. When absolute, depth is used
        // as given.
        GUI.depth = !absolute ? Original + depth : depth;
    }

    public void Dispose() {
        GUI.depth = Original;
    }
}

public class GuiEnable : IDisposable {
    bool Original;

    public GuiEnable(bool enabled) {
        Original = GUI.enabled;
        // ANDed, so this can only disable; inside a disabled scope it stays disabled.
        // GuiForceEnable assigns the value instead.
        GUI.enabled &= enabled;
    }

    public virtual void Dispose() {
        GUI.enabled = Original;
    }
}

public class GuiForceEnable : IDisposable {
    bool Original;

    public GuiForceEnable(bool enabled) {
        Original = GUI.enabled;
        GUI.enabled = enabled;
    }

    public virtual void Dispose() {
        GUI.enabled = Original;
    }
}

public class GuiSkinOverride : IDisposable {
    System.Reflection.MethodInfo Setter;
    GUIStyle Original;

    public GuiSkinOverride(string styleName, GUIStyle style) {
        var skinType = GUI.skin.GetType();

        // Looks up the named property on the skin's runtime type. If there is none, it logs and
        // leaves Setter null, so Dispose does nothing.
        var skinProp = skinType.GetProperty(styleName);
        if(skinProp == null) {
            Debug.LogError("Failed to get property \"{0}\" in type {1}", styleName, TypeUtils.Name(skinType, true));
            return;
        }

        var skinPropAccessors = skinProp.GetAccessors();

        // The accessor at index 1 reads the current style, and the one at index 0 is kept to set
        // the new style now and restore the saved one in Dispose.
        var getter = skinPropAccessors[1];
        Original = (GUIStyle)getter.Invoke(GUI.skin, null);
        Setter = skinPropAccessors[0];

        Setter.Invoke(GUI.skin, new object[] { style });
    }

    public void Dispose() {
        if(Setter != null)
            Setter.Invoke(GUI.skin, new object[] { Original });
    }
}
