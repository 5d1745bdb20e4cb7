// Stand-in for UnityEngine.ParticleSystem and ParticleSystemRenderer: no particles are made, only their timing: a system
// starts when its GameObject becomes active (playOnAwake), emits while looping or within its duration and while
// emission is enabled, and stays alive until startLifetime has passed since it last emitted.
namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		[SerializeField] float duration = 5f, startLifetime = 5f;
		[SerializeField] bool looping = true, playOnAwake = true, emissionEnabled = true;
		bool playing;
		float start, lastEmit = float.NegativeInfinity;
		int seen = -2;

		public EmissionModule emission => new EmissionModule(this);

		public bool IsAlive(bool withChildren) {
			Sync(0);
			if (playing && Emitting() || Time.time - lastEmit < startLifetime) return true;
			if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this && p.IsAlive(false)) return true;
			return false;
		}

		bool Emitting() => emissionEnabled && (looping || Time.time - start < duration);

		// Components get no OnEnable, so a frame whose tick did not see it active means it was (re)activated; after
		// the ticks a query knows this frame's tick, in the tick itself only the last frame's.
		void Sync(int ticked) {
			if (!gameObject.activeInHierarchy) {
				playing = false;
				lastEmit = float.NegativeInfinity;
				seen = -2;
				return;
			}
			if (seen < Time.frameCount - ticked && playOnAwake) {
				playing = true;
				start = Time.time;
				lastEmit = float.NegativeInfinity;
			}
			seen = Time.frameCount;
			if (playing && Emitting()) lastEmit = Time.time;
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
