// Stand-in for UnityEngine.RuntimeAnimatorController: an asset (<path>.controller.json or .asset.json) holding one
// layer of states; each plays a clip (or lasts "length" s), may loop, goes on to "next" when it ends and leaves
// by a transition when that transition's trigger is set.
using System;

namespace UnityEngine {
	public class RuntimeAnimatorController : Object {
		public string defaultState = "";
		public State[] states = new State[0];

		[Serializable]
		public sealed class State {
			public string name = "";
			public AnimationClip clip;
			public float length = 1f;
			public bool loop;
			public string next = "";
			public Transition[] transitions = new Transition[0];
		}

		[Serializable]
		public sealed class Transition {
			public string trigger = "";
			public string to = "";
		}
	}
}
