// Stand-in for UnityEngine.Animator, AnimatorStateInfo and AnimatorClipInfo: one layer of a RuntimeAnimatorController's
// states; triggers take transitions (and are consumed), state time advances by Time.deltaTime * speed in StandInTick
// (firing the clip's AnimationEvents) and a finished non-looping state goes on to its "next" state.
using System;
using System.Collections.Generic;
using System.Text;
using StandIn;
using State = UnityEngine.RuntimeAnimatorController.State;

namespace UnityEngine {
	public struct AnimatorStateInfo {
		internal int hash, shortHash;
		public int fullPathHash => hash;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == hash || h == shortHash; }
	}

	public struct AnimatorClipInfo {
		public AnimationClip clip { get; internal set; }
	}

	public sealed class Animator : Behaviour {
		const string Layer = "Base Layer.";
		[SerializeField] RuntimeAnimatorController controller;
		public float speed = 1f;
		RuntimeAnimatorController active;
		State current;
		float time;
		bool loop;
		readonly HashSet<int> triggers = new HashSet<int>();

		public RuntimeAnimatorController runtimeAnimatorController { get => controller; set => controller = value; }

		// Unity's hash: CRC-32 of the UTF-8 name.
		public static int StringToHash(string name) {
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			return (int)~crc;
		}

		public void SetTrigger(string name) => triggers.Add(StringToHash(name));

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			Sync();
			var s = active == null ? null : Array.Find(active.states, x => StringToHash(x.name) == stateNameHash || StringToHash(Layer + x.name) == stateNameHash);
			if (s == null) {
				Debug.LogWarning("Animator.GotoState: State could not be found");
				return;
			}
			if (!float.IsNegativeInfinity(normalizedTime)) Enter(s, normalizedTime);
			else if (s != current) Enter(s, 0);
		}

		public void Update(float deltaTime) => Run(deltaTime);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			Sync();
			if (current == null) return default;
			float len = Length(current);
			return new AnimatorStateInfo { hash = StringToHash(Layer + current.name), shortHash = StringToHash(current.name), length = len, normalizedTime = len > 0 ? time / len : 0 };
		}

		// Transitions are instant here, so there is never a next state.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) {
			Sync();
			return current?.clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current.clip } };
		}

		static float Length(State s) => s.clip != null ? s.clip.length : s.length;

		// A new controller (or the first use after enabling) starts at its default state.
		void Sync() {
			if (active == controller) return;
			active = controller;
			current = null;
			if (active == null || active.states.Length == 0) return;
			Enter(Array.Find(active.states, x => x.name == active.defaultState) ?? active.states[0], 0);
		}

		void Enter(State s, float normalizedTime) {
			current = s;
			time = normalizedTime * Length(s);
			loop = s.loop || s.clip != null && s.clip.wrapMode == WrapMode.Loop;
		}

		// Disabling resets the Animator: state and parameters start afresh when it is enabled again.
		void OnDisable() {
			active = null;
			triggers.Clear();
		}

		internal override void StandInTick() => Run(Time.deltaTime);

		void Run(float deltaTime) {
			Sync();
			if (current == null) return;
			foreach (var t in current.transitions) {
				int h = StringToHash(t.trigger);
				var to = Array.Find(active.states, x => x.name == t.to);
				if (to == null || !triggers.Remove(h)) continue;
				Enter(to, 0);
				break;
			}
			float len = Length(current), a = time, b = a + deltaTime * speed;
			time = b;
			ClipEvents.Fire(gameObject, current.clip, loop ? WrapMode.Loop : WrapMode.Once, a, b, a < len && b >= len);
			if (!loop && b >= len && !string.IsNullOrEmpty(current.next)) {
				var next = Array.Find(active.states, x => x.name == current.next);
				if (next != null) Enter(next, 0);
			}
		}
	}
}
