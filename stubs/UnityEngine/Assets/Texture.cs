// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Sprite: sizes and CPU-side RGBA32 pixels
// (decoded from the PNG on first read, encoded back with EncodeToPNG); nothing is drawn.
using System;
using StandIn;

namespace UnityEngine {
	public enum TextureFormat { RGBA32 = 4 }
	public enum RenderTextureFormat { ARGB32 = 0 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object {
		internal int w, h;
		public virtual int width => w;
		public virtual int height => h;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture {
		Color32[] pixels;
		readonly byte[] png;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
			w = width;
			h = height;
			pixels = new Color32[w * h];
		}
		internal Texture2D(byte[] png) {
			this.png = png;
			(w, h) = Png.Size(png);
		}

		Color32[] Pixels => pixels ??= Png.Decode(png);

		// Unity's default wrap mode (Repeat) for coordinates outside the texture.
		public Color GetPixel(int x, int y) {
			var p = Pixels;
			if (p.Length == 0) return new Color(0, 0, 0, 0);
			return p[(((y % h) + h) % h) * w + ((x % w) + w) % w];
		}

		public Color GetPixelBilinear(float u, float v) {
			float x = u * w - 0.5f, y = v * h - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			Color a = GetPixel(x0, y0), b = GetPixel(x0 + 1, y0), c = GetPixel(x0, y0 + 1), d = GetPixel(x0 + 1, y0 + 1);
			Color Mix(Color p, Color q, float t) => new Color(p.r + (q.r - p.r) * t, p.g + (q.g - p.g) * t, p.b + (q.b - p.b) * t, p.a + (q.a - p.a) * t);
			return Mix(Mix(a, b, fx), Mix(c, d, fx), fy);
		}

		// Copies from RenderTexture.active (the screen, with nothing drawn, reads as transparent black).
		public void ReadPixels(Rect source, int destX, int destY) {
			var rt = RenderTexture.active;
			var from = rt != null ? rt.StandInPixels : null;
			int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
			int sx = (int)source.x, sy = (int)source.y;
			var p = Pixels;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) {
					int tx = destX + x, ty = destY + y, fx = sx + x, fy = sy + y;
					if (tx < 0 || ty < 0 || tx >= w || ty >= h || fx < 0 || fy < 0 || fx >= sw || fy >= sh) continue;
					p[ty * w + tx] = from != null ? from[fy * sw + fx] : new Color32(0, 0, 0, 0);
				}
		}

		public byte[] EncodeToPNG() => Png.Encode(Pixels, w, h);
	}

	public class RenderTexture : Texture {
		Color32[] pixels;
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
			w = width;
			h = height;
		}

		// What a camera rendering into this texture writes (the view stand-in clears it to its background).
		internal Color32[] StandInPixels => pixels ??= new Color32[w * h];
		public void Release() => pixels = null;
		internal static void StandInReset() => active = null;
	}

	public sealed class Sprite : Object {
		// pivot is normalised (0..1 of the rect); bounds are in units of pixelsPerUnit around it.
		internal Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			this.texture = texture;
			bounds = new Bounds(new Vector3((0.5f - pivot.x) * rect.width / pixelsPerUnit, (0.5f - pivot.y) * rect.height / pixelsPerUnit, 0),
				new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		}
		public Texture2D texture { get; }
		public Bounds bounds { get; }
	}
}
