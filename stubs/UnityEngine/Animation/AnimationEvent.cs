// Stand-in for UnityEngine.AnimationEvent and UnityEngine.WrapMode: an event of a clip (sent as a message when
// playback crosses its time) and the ways a clip wraps at its end.
using System;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	[Serializable]
	public sealed class AnimationEvent {
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
	}
}
