/*
 * Renders up to three 5x5 grids of values as a 400x400 heat map texture, coloured through a
 * gradient. CreateTextureQuarterForAreaValues turns each grid into a 200x200 quarter, and
 * MergeFourTextureQuartersToOneTexture copies the quarters into place: area0 top left, area1 top
 * right, area2 bottom left, and a bottom right that is always transparent. A null or empty area1
 * or area2 also gives a transparent quarter, while area0 is used as given.
 */
using UnityEngine;

[System.Serializable]
public class HeatTexture : MonoBehaviour {

	public static Texture2D CreateHeatTextureForAreaValues(float[] area0, float[] area1, float[] area2, Gradient color) {
		Vector2 textureSize = new Vector2(200, 200);
		Texture2D texture0 = CreateTextureQuarterForAreaValues(area0, color, textureSize);
		Texture2D texture1;
		if(area1 != null && area1.Length > 0) texture1 = CreateTextureQuarterForAreaValues(area1, color, textureSize);
		else texture1 = CreateTextureQuarterForAreaValues(new float[0], null, textureSize);
		Texture2D texture2;
		if(area2 != null && area2.Length > 0) texture2 = CreateTextureQuarterForAreaValues(area2, color, textureSize);
		else texture2 = CreateTextureQuarterForAreaValues(new float[0], null, textureSize);

		Texture2D texture3 = CreateTextureQuarterForAreaValues(new float[0], null, textureSize);

		Texture2D[] textureQuarters = new Texture2D[] { texture0, texture1, texture2, texture3 };

		return MergeFourTextureQuartersToOneTexture(textureQuarters);
	}

	/// <summary>
	/// Each of the 25 cells covers 40x40 pixels, and values[y*5 + x] fills column x of row y,
	/// counted from the bottom. For example, local pixel (60,100) lies in cell x=1, y=2 and takes
	/// values[11]. With a null gradient, values is never read and every pixel is transparent white;
	/// otherwise values needs at least 25 entries.
	/// </summary>
	public static Texture2D CreateTextureQuarterForAreaValues(float[] values, Gradient color, Vector2 textureSize){
		Texture2D texture = new Texture2D((int)textureSize.x, (int)textureSize.y, TextureFormat.ARGB32, false);

		Vector2 areaSize = new Vector2(textureSize.x / 5, textureSize.y / 5);

		float value = 0;
		int pixel;
		int pixelY;

		for(int y = 0; y < 5; y++) {
			for(int z = 0; z < areaSize.y; z++) {
				for(int x = 0; x < 5; x++) {
					if(color != null) value = values[y*5 + x];

					for(int xx = 0; xx < areaSize.x; xx++) {
						pixel = (int)(xx + x*areaSize.x);
						pixelY = (int)(z + y*areaSize.y);
						if(color != null) texture.SetPixel (pixel, pixelY, color.Evaluate(value));
						else texture.SetPixel (pixel, pixelY, new Color(1,1,1,0));
					}
				}
			}
		}
		texture.Apply();
		return texture;
	}

	public static Texture2D MergeFourTextureQuartersToOneTexture(Texture2D[] textureQuarter) {
		// Texture rows start at the bottom, so quarter 2 goes at the origin, quarter 3 to its
		// right, and quarters 0 and 1 above them. The result size and all offsets come from
		// quarter 0 alone.
		Texture2D texture = new Texture2D(textureQuarter[0].width*2, textureQuarter[0].height*2, TextureFormat.ARGB32, false);
		MergeTexture (texture, textureQuarter[2], new Vector2(0, 0));
		MergeTexture (texture, textureQuarter[3], new Vector2(textureQuarter[0].width, 0));
		MergeTexture (texture, textureQuarter[0], new Vector2(0, textureQuarter[0].height));
		MergeTexture (texture, textureQuarter[1], new Vector2(textureQuarter[0].width, textureQuarter[0].height));
		return texture;
	}

	/// <summary>
	/// Copies every overlay pixel into baseTexture at the offset, changing it in place, and returns
	/// that same texture.
	/// </summary>
	public static Texture2D MergeTexture(Texture2D baseTexture, Texture2D overlayTexture, Vector2 offset) {
		for(int i = 0; i < overlayTexture.width; i++) {
			for(int s = 0; s < overlayTexture.height; s++) {
				baseTexture.SetPixel ((int)(i + offset.x), (int)(s + offset.y), overlayTexture.GetPixel(i, s));
			}
		}
		baseTexture.Apply();
		return baseTexture;
	}

	public static Color ChangeLightnessOfColorByPercentage(Color color, float percentage) {
		Color startColor = color;
		float hue; float lum; float sat;
		Color.RGBToHSV (startColor, out hue, out sat, out lum);
		// Saturation is scaled by percentage and brightness moves toward 1 by the remaining share.
		// With percentage 0.5, saturation 0.8 and value 0.6 become 0.4 and 0.8; with percentage 1
		// the colour is unchanged.
		return Color.HSVToRGB (hue, sat * percentage, lum + (1-percentage)*(1-lum));
	}
}
