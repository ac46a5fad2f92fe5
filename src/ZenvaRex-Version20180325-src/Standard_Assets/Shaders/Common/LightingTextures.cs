/*
 * Helpers for floating-point lighting lookup textures: they pick the first half or float format
 * the device supports, create a clamped, bilinear texture in it, and convert a roughness value
 * into a specular power.
 */
using System.Diagnostics;

using UnityEngine;


[ExecuteInEditMode]
public class LightingTextures : MonoBehaviour
{
    TextureFormat[] desiredTextureFormats = new TextureFormat[]
    {
        TextureFormat.RHalf, TextureFormat.RFloat,
        TextureFormat.RGHalf, TextureFormat.RGFloat,
        TextureFormat.RGBAHalf, TextureFormat.RGBAFloat,
    };
    
    void Update()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Formats are tried in array order, fewest channels first and half before float in each pair;
    /// if none is supported the result is RGBA32 and an error is logged.
    /// </summary>
    TextureFormat GetTextureFormat()
    {
        foreach (TextureFormat format in desiredTextureFormats)
        {
            if (SystemInfo.SupportsTextureFormat(format))
            {
                Debug.Log("Using TextureFormat: " + format);
                return format;
            }
        }
        TextureFormat fallbackFormat = TextureFormat.RGBA32;
        Debug.LogError("FALLBACK: Using TextureFormat: " + fallbackFormat);
        return fallbackFormat;
    }
    
    /// <summary>
    /// Each call probes the formats again and logs the choice; the final false requests no mipmap
    /// chain.
    /// </summary>
    Texture2D CreateTexture(int width, int height)
    {
        Texture2D texture = new Texture2D(width, height, GetTextureFormat(), false);
        texture.wrapMode = TextureWrapMode.Clamp;
        texture.filterMode = FilterMode.Bilinear;
        texture.anisoLevel = 1;
        return texture;
    }
 
    /// <summary>
    /// For roughness from 0 to 1 the log argument stays between 0.03 and 0.998, so the log is
    /// negative and squaring gives a positive power: 0 gives about 2.5e7, 0.5 about 226, 1 about
    /// 8.1.
    /// </summary>
    float RoughnessToSpecPower(float roughness)
    {
        float a = 10.0f / Mathf.Log((1.0f - roughness) * 0.968f + 0.03f);
        return a * a;
    }
}
