// Stand-in for UnityEngine.ParticleSystem and ParticleSystemRenderer: no particles are made, only their timing: a system
// starts when its GameObject becomes active and emits while emission is enabled; a looping one (Unity's default) goes on,
// one that does not loop stops emitting once its duration (Unity's default 5 s) has passed. It stays alive until
// startLifetime (Unity's default 5 s) has passed since it last emitted.
namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		const float startLifetime = 5f;
		[SerializeField] bool emissionEnabled = true;
		[SerializeField] bool looping = true;
		[SerializeField] float duration = 5f;
		bool playing;
		float lastEmit = float.NegativeInfinity, start;
		int seen = -2;

		public EmissionModule emission => new EmissionModule(this);

		public bool IsAlive(bool withChildren) {
			Sync();
			if (playing && emissionEnabled || Time.time - lastEmit < startLifetime) return true;
			if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this && p.IsAlive(false)) return true;
			return false;
		}

		// Components get no OnEnable, so a whole frame in which neither its tick nor a query saw it active means it was
		// (re)activated; queries may come before or after this frame's tick.
		void Sync() {
			if (!gameObject.activeInHierarchy) {
				playing = false;
				lastEmit = float.NegativeInfinity;
				seen = -2;
				return;
			}
			if (seen < Time.frameCount - 1) {
				playing = true;
				lastEmit = float.NegativeInfinity;
				start = Time.time;
			}
			seen = Time.frameCount;
			if (playing && emissionEnabled) lastEmit = looping ? Time.time : Mathf.Min(Time.time, start + duration);
			if (!looping && Time.time >= start + duration) playing = false;
		}

		internal override void StandInTick() => Sync();

		public struct EmissionModule {
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled {
				get => system.emissionEnabled;
				set { system.Sync(); system.emissionEnabled = value; }
			}
		}
	}

	public sealed class ParticleSystemRenderer : Renderer {
		public Mesh mesh;
	}
}
