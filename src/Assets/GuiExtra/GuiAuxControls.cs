/*
 * Scoped overrides of the IMGUI tint. The constructor saves the current colour and applies a new
 * one, and Dispose puts the saved one back, so a using block bounds the change.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class GuiColour : IDisposable {
    Color Original;

    public GuiColour(Color colour, Mode mode = Mode.Replace) {
        // SetColour is virtual and already reaches GuiBackground's override here, so the saved
        // value must come from the matching GUI field. Tint multiplies each channel and Additive
        // adds.
        Original = this is GuiBackground ? GUI.backgroundColor : GUI.color;
        switch(mode) {
            case Mode.Replace: SetColour(colour); break;
            case Mode.Tint: SetColour(Original * colour); break;
            case Mode.Additive: SetColour(Original + colour); break;
        }
    }
    
    public enum Mode { Replace, Tint, Additive }

    public virtual void Dispose() {
        SetColour(Original);
    }

    protected virtual void SetColour(Color colour) {
        GUI.color = colour;
    }
}

public class GuiBackground : GuiColour {
    public GuiBackground(Color colour, Mode mode = Mode.Replace) : base(colour, mode) {}

    protected override void SetColour(Color colour) {
        GUI.backgroundColor = colour;
    }
}
