// Stand-in for UnityEngine.AudioClip: sample count and rate read from a WAV (RIFF fmt/data chunks)
// or Ogg Vorbis file (identification header and last page's granule position); length = samples / frequency.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		internal AudioClip(byte[] d, string ext) {
			// Only an "ogg" extension is read as Ogg Vorbis; everything else goes to the WAV
			// reader, which throws unless the data is RIFF/WAVE, whereas Unity also imports MP3
			// and AIFF.
			if (ext == "ogg") ReadOgg(d);
			else ReadWav(d);
		}

		void ReadWav(byte[] d) {
			if (d.Length < 12 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE") throw new InvalidDataException("not a WAV file");
			int channels = 0, bits = 0, dataBytes = -1;
			for (int at = 12; at + 8 <= d.Length;) {
				string id = Encoding.ASCII.GetString(d, at, 4);
				int size = BitConverter.ToInt32(d, at + 4);
				if (id == "fmt ") {
					channels = BitConverter.ToInt16(d, at + 10);
					frequency = BitConverter.ToInt32(d, at + 12);
					bits = BitConverter.ToInt16(d, at + 22);
				} else if (id == "data") dataBytes = Math.Min(size, d.Length - at - 8);
				at += 8 + size + (size & 1);
			}
			if (channels <= 0 || bits <= 0 || dataBytes < 0) throw new InvalidDataException("WAV without fmt or data chunk");
			samples = dataBytes / (channels * bits / 8);
		}

		void ReadOgg(byte[] d) {
			int id = d.AsSpan().IndexOf("\u0001vorbis"u8);
			if (id < 0 || id + 16 > d.Length) throw new InvalidDataException("not an Ogg Vorbis file");
			frequency = BitConverter.ToInt32(d, id + 12);
			int last = d.AsSpan().LastIndexOf("OggS"u8);
			samples = (int)BitConverter.ToInt64(d, last + 6);
		}
	}
}
