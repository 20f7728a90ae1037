/*
 * Resizes a Texture2D in place by bilinear sampling, and declares enums that name flip and
 * quarter-turn rotation options.
 */
using UnityEngine;

[System.Serializable]
public enum TextureScaleFlip
{
	None,
	Horizontal,
	Vertical
}

[System.Serializable]
public enum TextureScaleRotate
{
	None,
	Rotate90,
	Rotate180,
	Rotate270
}

public class TextureScale
{
	/// <summary>
	/// Scales the texture in place to newWidth x newHeight; each new pixel mixes the four source
	/// pixels around the point it maps to.
	/// </summary>
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		Color[] texColors = tex.GetPixels();
		Color[] newColors = new Color[newWidth * newHeight];
		int w = tex.width;
		int h = tex.height;
		// Maps the first and last pixels of the target onto those of the source. For example,
		// going from 4 to 7 wide gives (4-1)/(7-1) = 0.5, so x = 6 samples source column 3.0. A
		// one-pixel target samples column 0.
		float ratioX = newWidth > 1 ? (w - 1f) / (newWidth - 1) : 0;
		float ratioY = newHeight > 1 ? (h - 1f) / (newHeight - 1) : 0;

		for (int y = 0; y < newHeight; y++) {
			int yFloor = (int)(y * ratioY);
			// Clamped so that at the last row, where yFloor can reach h-1, the row below doesn't
			// index past the image.
			int yCeil = System.Math.Min(yFloor + 1, h - 1);
			float yLerp = y * ratioY - yFloor;
			for (int x = 0; x < newWidth; x++) {
				int xFloor = (int)(x * ratioX);
				int xCeil = System.Math.Min(xFloor + 1, w - 1);
				float xLerp = x * ratioX - xFloor;
				Color top = Lerp(texColors[yFloor * w + xFloor], texColors[yFloor * w + xCeil], xLerp);
				Color bottom = Lerp(texColors[yCeil * w + xFloor], texColors[yCeil * w + xCeil], xLerp);
				newColors[y * newWidth + x] = Lerp(top, bottom, yLerp);
			}
		}

		// Comes after GetPixels and before SetPixels because Resize leaves the texture's old
		// contents undefined.
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(newColors);
		tex.Apply();
	}

	static Color Lerp(Color c1, Color c2, float value)
	{
		return new Color(c1.r + (c2.r - c1.r) * value,
				 c1.g + (c2.g - c1.g) * value,
				 c1.b + (c2.b - c1.b) * value,
				 c1.a + (c2.a - c1.a) * value);
	}
}
