/*
 * A shared colour palette. Bright colours are built from channels of 0.25, 0.5 and 1.0, and muted
 * ones from three fixed levels; neutral and text colours are also included.
 */
using UnityEngine;

public static class GuiColours {
    /// <summary>
    /// Muted colours raise their hue channels to Light or Medium and keep the rest at Dark, e.g.
    /// Orange is (0.85, 0.725, 0.6).
    /// </summary>
    const float Light = 0.85f;
    const float Medium = 0.725f;
    const float Dark = 0.600f;

    /// <summary>
    /// Scales the existing alpha rather than replacing it: a colour with alpha 0.8 passed with
    /// alpha 0.5 comes out at 0.4.
    /// </summary>
    public static Color Alpha(Color original, float alpha) {
        return new Color(original.r, original.g, original.b, original.a * alpha);
    }

    public static readonly Color White = Color.white;
    
    public static readonly Color BrightRed = new Color(1.00f, 0.25f, 0.25f);
    public static readonly Color BrightOrange = new Color(1.00f, 0.50f, 0.25f);
    public static readonly Color BrightYellow = new Color(1.00f, 1.00f, 0.25f);
    public static readonly Color BrightGreen = new Color(0.25f, 1.00f, 0.25f);
    public static readonly Color BrightCyan = new Color(0.25f, 1.00f, 1.00f);
    public static readonly Color BrightSkyBlue = new Color(0.25f, 0.50f, 1.00f);
    public static readonly Color BrightBlue = new Color(0.25f, 0.25f, 1.00f);
    public static readonly Color BrightMagenta = new Color(1.00f, 0.25f, 1.00f);

    public static readonly Color DarkRed = new Color(0.50f, 0.00f, 0.00f);
    
    public static readonly Color Red = new Color(Light, Dark, Dark);
    public static readonly Color Orange = new Color(Light, Medium, Dark);
    public static readonly Color Yellow = new Color(Light, Light, Dark);
    public static readonly Color Green = new Color(Dark, Light, Dark);
    public static readonly Color Cyan = new Color(Dark, Light, Light);
    public static readonly Color SkyBlue = new Color(Dark, Medium, Light);
    public static readonly Color Blue = new Color(Dark, Dark, Light);
    public static readonly Color Magenta = new Color(Light, Dark, Light);

    /// <summary>
    /// All three channels sit at Dark, the base that the muted hues start from.
    /// </summary>
    public static readonly Color Neutral = new Color(Dark, Dark, Dark);
    
    public static readonly Color NormalText = new Color(0.706f, 0.706f, 0.706f);
    public static readonly Color LinkText = new Color(0.4f, 0.4f, 0.933f);
}
