// Stand-in for UnityEngine.Animation (legacy), AnimationState and PlayMode: one state per clip; playing states
// advance by Time.deltaTime * speed in StandInTick, wrap by their WrapMode and fire the clips' AnimationEvents.
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine {
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationState {
		internal bool playing;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length => clip != null ? clip.length : 0f;
		public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
		public float normalizedSpeed { get => length > 0 ? speed / length : 0f; set => speed = value * length; }
	}

	public sealed class Animation : Behaviour, IEnumerable {
		// The default clip (serialized like Unity's); it plays when the component is enabled.
		public AnimationClip clip;
		List<AnimationState> built;

		List<AnimationState> states {
			get {
				if (built != null) return built;
				built = new List<AnimationState>();
				if (clip != null) Add(clip, clip.name);
				return built;
			}
		}

		public AnimationState this[string name] => states.Find(s => s.name == name);
		public bool isPlaying => states.Exists(s => s.playing);
		public bool IsPlaying(string name) => this[name]?.playing == true;
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();

		public void AddClip(AnimationClip clip, string newName) {
			var s = this[newName];
			if (s == null) Add(clip, newName);
			else { s.clip = clip; s.wrapMode = clip.wrapMode; }
		}

		void Add(AnimationClip c, string name) => (built ?? states).Add(new AnimationState { name = name, clip = c, wrapMode = c.wrapMode });

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer) {
			var s = this[animation];
			if (s == null) {
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (var o in states) if (o != s && o.playing) Rewind(o);
			s.playing = true;
			return true;
		}

		public void Stop() { foreach (var s in states) Rewind(s); }
		public void Stop(string name) { var s = this[name]; if (s != null) Rewind(s); }
		static void Rewind(AnimationState s) { s.playing = false; s.time = 0; }

		// Poses the states' current times; the stand-in animates no properties, so nothing changes.
		public void Sample() { }

		/// <summary>
		/// A Default wrap mode counts as Once here, while Unity's Default takes the wrap mode set
		/// on the Animation component, which this stub lacks.
		/// </summary>
		static WrapMode Mode(AnimationState s) => s.wrapMode == WrapMode.Default ? WrapMode.Once : s.wrapMode;

		/// <summary>
		/// The default clip always plays on enable here, while Unity plays it only when
		/// playAutomatically is set, which it is by default.
		/// </summary>
		void OnEnable() { if (clip != null) Play(clip.name); }
		void OnDisable() => Stop();

		internal override void StandInTick() {
			foreach (var s in states.ToArray()) {
				if (!s.playing || s.speed == 0) continue;
				var mode = Mode(s);
				float len = s.length, a = s.time, b = a + Time.deltaTime * s.speed;
				bool reached = s.speed > 0 ? a < len && b >= len : a > 0 && b <= 0;
				s.time = b;
				ClipEvents.Fire(gameObject, s.clip, mode, a, b, reached);
				if (destroyed) return;
				if (mode == WrapMode.Once && s.playing && (s.speed > 0 ? b >= len : b <= 0)) Rewind(s);
			}
		}
	}
}
