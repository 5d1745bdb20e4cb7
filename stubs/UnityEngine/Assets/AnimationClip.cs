// Stand-in for UnityEngine.AnimationClip: its length, wrap mode and events, read from <path>.anim.json by the
// asset loader; playing it is the Animation stand-in's work.

namespace UnityEngine {
	public sealed class AnimationClip : Object {
		AnimationEvent[] clipEvents = new AnimationEvent[0];
		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get => clipEvents; set => clipEvents = value ?? new AnimationEvent[0]; }
	}
}
