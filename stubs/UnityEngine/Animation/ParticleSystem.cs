// Stand-in for UnityEngine.ParticleSystem and ParticleSystemRenderer: no particles are made, only their timing: a system
// (looping, Unity's default) starts when its GameObject becomes active, emits while emission is enabled, and stays
// alive until startLifetime (Unity's default 5 s) has passed since it last emitted.
namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		const float startLifetime = 5f;
		[SerializeField] bool emissionEnabled = true;
		bool playing;
		float lastEmit = float.NegativeInfinity;
		int seen = -2;

		public EmissionModule emission => new EmissionModule(this);

		public bool IsAlive(bool withChildren) {
			Sync(0);
			if (playing && emissionEnabled || Time.time - lastEmit < startLifetime) return true;
			if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this && p.IsAlive(false)) return true;
			return false;
		}

		// Components get no OnEnable, so a frame whose tick did not see it active means it was (re)activated; after
		// the ticks a query knows this frame's tick, in the tick itself only the last frame's.
		void Sync(int ticked) {
			if (!gameObject.activeInHierarchy) {
				playing = false;
				lastEmit = float.NegativeInfinity;
				seen = -2;
				return;
			}
			if (seen < Time.frameCount - ticked) {
				playing = true;
				lastEmit = float.NegativeInfinity;
			}
			seen = Time.frameCount;
			if (playing && emissionEnabled) lastEmit = Time.time;
		}

		internal override void StandInTick() => Sync(1);

		public struct EmissionModule {
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled {
				get => system.emissionEnabled;
				set { system.Sync(0); system.emissionEnabled = value; }
			}
		}
	}

	public sealed class ParticleSystemRenderer : Renderer {
		public Mesh mesh;
	}
}
