/*
 * A layout toggle that writes the new state back through ref and returns whether it changed. A
 * non-empty label gets a leading space, so "Mute" shows as " Mute".
 */
using UnityEngine;

public static class GuiThings {
    public static bool Toggle(ref bool value, params GUILayoutOption[] options) {
        return Toggle(ref value, string.Empty, options);
    }

    public static bool Toggle(ref bool value, string label, params GUILayoutOption[] options) {
        var oldValue = value;

        label = !string.IsNullOrEmpty(label) ? " " + label : string.Empty;
        value = GUILayout.Toggle(value, label, options);

        return (value != oldValue);
    }
}
