/*
 * Shrinks a texture by box filtering: each output pixel is the average of a block of source
 * pixels, written into a new ARGB32 texture.
 */
using UnityEngine;

/// <summary>
/// Image utilities.
/// </summary>
public static class ImageUtils {

	/// <summary>
	/// Downsample the specified originalCapture with averaging.
	/// </summary>
	public static Texture2D Downsample(Texture2D originalCapture, int newWidth, int newHeight)
	{
		Texture2D texture = new Texture2D(newWidth, newHeight, TextureFormat.ARGB32, false);
		if (texture != null) 
		{
			texture.filterMode = FilterMode.Bilinear;
			texture.wrapMode = TextureWrapMode.Clamp;
			
			// Integer division: shrinking 1000 to 300 wide gives factor 3, so only the first 900
			// source columns are sampled.
			int xFactor = (int)originalCapture.width/newWidth;
			int yFactor = (int)originalCapture.height/newHeight;
			// Each block sum is scaled by 1/(xFactor*yFactor), for example 1/9 for 3x3 blocks.
			float portion=1.0f / (xFactor * yFactor);

			float r, g, b, a;

			for (int y = 0; y < newHeight; ++y) {
				for (int x=0; x < newWidth; ++x) {
					r=0.0f;
					g=0.0f;
					b=0.0f;
					a=0.0f;

					int origPixelX = x * xFactor;
					int origPixelY = y * yFactor;

					for (int i = 0; i < yFactor; i++) {
						for (int j = 0; j < xFactor; j++) {
							Color pixel = originalCapture.GetPixel(origPixelX+j, origPixelY+i);
							r += pixel.r;
							g += pixel.g;
							b += pixel.b;
							a += pixel.a;

						}
					}
					
					Color averageColour = new Color(r*portion, g*portion, b*portion, a*portion);
					texture.SetPixel (x, y, averageColour);
				}
			}

			// Uploads the pixels to the GPU without generating mipmaps.
			texture.Apply(false);
		}

		return texture;
	}
}
