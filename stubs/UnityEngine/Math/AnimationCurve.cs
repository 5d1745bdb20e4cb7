// Stand-in for UnityEngine.AnimationCurve and Keyframe: Hermite curves from keys with tangents, clamped outside the keys.
using System;

namespace UnityEngine {
	[Serializable]
	public struct Keyframe {
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve {
		// Unity exposes keys as a property; a public field here lets the stand-in serializer and Instantiate copy it.
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) {
			this.keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		public int length => keys == null ? 0 : keys.Length;

		/// <summary>
		/// When the start and end times are equal, this stub builds two keys at that time with zero
		/// slope, while Unity's Linear returns a single key.
		/// </summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, slope, slope), new Keyframe(timeEnd, valueEnd, slope, slope));
		}

		public float Evaluate(float time) {
			int n = length;
			if (n == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			if (time >= keys[n - 1].time) return keys[n - 1].value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
