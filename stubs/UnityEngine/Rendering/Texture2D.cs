// Stand-in for UnityEngine.Texture and Texture2D (Unity engine, not available here): a texture of width × height
// pixels kept as 8-bit RGBA, as an ARGB32 texture holds them (a colour set is read back quantised to n/255).
// Coordinates outside the texture are clamped on read and ignored on write. Apply uploads nothing.

namespace UnityEngine {
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object {
		protected int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public TextureWrapMode wrapMode;
	}

	public partial class Texture2D : Texture {
		Color32[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			w = width; h = height;
			pixels = new Color32[width * height];
		}

		int Index(int x, int y) { return Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1); }

		public void SetPixel(int x, int y, Color color) {
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			pixels[y * w + x] = color;
		}
		public Color GetPixel(int x, int y) { return w == 0 || h == 0 ? Color.clear : (Color)pixels[Index(x, y)]; }
		public void Apply() { }

		protected internal override Object CloneAsset() {
			var copy = (Texture2D)base.CloneAsset();
			copy.pixels = (Color32[])pixels.Clone();
			return copy;
		}
	}
}
