// Stand-in for Unity's PNG import and ImageConversion: reads the size from IHDR, decodes 8/16-bit
// non-interlaced PNGs to RGBA32 (bottom row first, as Unity stores textures) and writes RGBA PNGs (zlib + CRC32).
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace StandIn {
	internal static class Png {
		static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] crcTable;

		static int BigEndian(byte[] d, int at) => d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3];

		internal static (int, int) Size(byte[] d) {
			if (d.Length < 24 || !d.AsSpan(0, 8).SequenceEqual(signature)) throw new InvalidDataException("not a PNG");
			return (BigEndian(d, 16), BigEndian(d, 20));
		}

		internal static Color32[] Decode(byte[] d) {
			var (w, h) = Size(d);
			int depth = d[24], color = d[25];
			// Bit depths below 8 and interlaced images are rejected here with UnityException,
			// while Unity's PNG import reads them.
			if (d[28] != 0 || (depth != 8 && depth != 16) || color == 1 || color == 5 || color > 6) throw new UnityException("PNG format not readable (depth " + depth + ", colour type " + color + ", interlace " + d[28] + ")");
			byte[] palette = null, alpha = null;
			var idat = new MemoryStream();
			for (int at = 8; at + 8 <= d.Length;) {
				int len = BigEndian(d, at);
				string type = System.Text.Encoding.ASCII.GetString(d, at + 4, 4);
				if (type == "PLTE") palette = d.AsSpan(at + 8, len).ToArray();
				else if (type == "tRNS") alpha = d.AsSpan(at + 8, len).ToArray();
				else if (type == "IDAT") idat.Write(d, at + 8, len);
				else if (type == "IEND") break;
				at += 12 + len;
			}
			int channels = color == 0 || color == 3 ? 1 : color == 2 ? 3 : color == 4 ? 2 : 4, bytes = depth / 8, bpp = channels * bytes, stride = w * bpp;
			var raw = new byte[h * (stride + 1)];
			idat.Position = 0;
			using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.ReadExactly(raw);
			var result = new Color32[w * h];
			for (int r = 0; r < h; r++) {
				int row = r * (stride + 1) + 1, prev = row - stride - 1, filter = raw[row - 1];
				for (int i = 0; i < stride; i++) {
					int a = i >= bpp ? raw[row + i - bpp] : 0, b = r > 0 ? raw[prev + i] : 0, c = r > 0 && i >= bpp ? raw[prev + i - bpp] : 0;
					int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
					int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
					raw[row + i] = (byte)(raw[row + i] + add);
				}
				for (int x = 0; x < w; x++) {
					int s = row + x * bpp;
					byte S(int k) => raw[s + k * bytes];
					Color32 px;
					if (color == 3) {
						int i = S(0);
						px = new Color32(palette[i * 3], palette[i * 3 + 1], palette[i * 3 + 2], alpha != null && i < alpha.Length ? alpha[i] : (byte)255);
					} else if (channels <= 2) px = new Color32(S(0), S(0), S(0), channels == 2 ? S(1) : (byte)255);
					else px = new Color32(S(0), S(1), S(2), channels == 4 ? S(3) : (byte)255);
					result[(h - 1 - r) * w + x] = px;
				}
			}
			return result;
		}

		internal static byte[] Encode(Color32[] pixels, int w, int h) {
			var raw = new byte[h * (w * 4 + 1)];
			for (int r = 0, at = 0; r < h; r++) {
				raw[at++] = 0;
				for (int x = 0; x < w; x++) {
					var c = pixels[(h - 1 - r) * w + x];
					raw[at++] = c.r; raw[at++] = c.g; raw[at++] = c.b; raw[at++] = c.a;
				}
			}
			var zipped = new MemoryStream();
			using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) z.Write(raw);
			var header = new byte[13];
			Put(header, 0, w);
			Put(header, 4, h);
			header[8] = 8;
			header[9] = 6;
			var png = new MemoryStream();
			png.Write(signature);
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", zipped.ToArray());
			Chunk(png, "IEND", Array.Empty<byte>());
			return png.ToArray();
		}

		static void Put(byte[] d, int at, int v) {
			d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data) {
			var chunk = new byte[data.Length + 12];
			Put(chunk, 0, data.Length);
			for (int i = 0; i < 4; i++) chunk[4 + i] = (byte)type[i];
			data.CopyTo(chunk, 8);
			Put(chunk, data.Length + 8, (int)Crc32(chunk, 4, data.Length + 4));
			s.Write(chunk);
		}

		internal static uint Crc32(byte[] d, int at, int len) {
			if (crcTable == null) {
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					crcTable[n] = c;
				}
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = at; i < at + len; i++) crc = crcTable[(crc ^ d[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
