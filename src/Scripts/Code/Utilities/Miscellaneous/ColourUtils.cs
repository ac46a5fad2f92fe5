using UnityEngine;

public static class ColourUtils
{
    /// <summary> This method will convert a 3 dimensional value of a color in HSV space into one within the RGB space
    /// </summary>
    /// <param name="h">Hue value. Must be within the range [0, 1].</param>
    /// <param name="s">Saturation value. Must be within the range [0, 1].</param>
    /// <param name="v">Value-brightness value. Must be within the range [0, 1].</param>
    /// <returns>Returns a Color instance (RGBA; with its "a" component set to one) that's equivalent to the input.</returns>
    public static Color HsvToRgb(float h, float s, float v)
    {
        // Zero saturation is grey at brightness v; zero brightness is black.
        if (s == 0)
            return new Color(v, v, v);
        if (v == 0)
            return Color.black;

        Color r = Color.black;
        // The switch is keyed on i + 1 so that i from -1 to 6 wraps around the hue circle. Cases
        // 0/6 and 1/7 match. Example: h = 0.5 gives i = 3, ff = 0, q = v, so (p, v, v), cyan. A
        // hue outside [-1/6, 7/6) matches no case and stays black.
        float f = h * 6f;
        int i = Mathf.FloorToInt(f);
        float ff = f - i;
        float p = v * (1f - s);
        float q = v * (1f - s * ff);
        float t = v * (1f - s * (1f - ff));

        switch (i + 1)
        {
            case 0:
                r.r = v;
                r.g = p;
                r.b = q;
                break;
            case 1:
                r.r = v;
                r.g = t;
                r.b = p;
                break;
            case 2:
                r.r = q;
                r.g = v;
                r.b = p;
                break;
            case 3:
                r.r = p;
                r.g = v;
                r.b = t;
                break;
            case 4:
                r.r = p;
                r.g = q;
                r.b = v;
                break;
            case 5:
                r.r = t;
                r.g = p;
                r.b = v;
                break;
            case 6:
                r.r = v;
                r.g = p;
                r.b = q;
                break;
            case 7:
                r.r = v;
                r.g = t;
                r.b = p;
                break;
        }

        // Keeps channels within [0, 1] when s or v lie outside that range.
        r.r = Mathf.Clamp01(r.r);
        r.g = Mathf.Clamp01(r.g);
        r.b = Mathf.Clamp01(r.b);

        return (r);
    }
}
