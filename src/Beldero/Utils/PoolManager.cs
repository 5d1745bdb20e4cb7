using System.Collections.Generic;

using UnityEngine;


namespace Beldero.Utils
{
	// What `PoolManager` needs to know of any `Pool<T>`.
	public abstract class Pool
	{
		public string name;
		// Clear the pool when the manager goes (scene change, quit).
		public bool autoClear;
		// Idle objects only decay while fewer than this share of the pool is taken.
		public float decayThreshold;
		// Fraction of an object not yet removed by decay.
		internal float decayDebt;

		public abstract int capacity {get; set;}
		public abstract float decay {get; set;}
		public abstract void Clear(int n_inactive = -1, int n_active = 0);
		public abstract int count {get;}
		public abstract int countActive {get;}
	}

	// Trims the idle objects of decaying pools each frame (`decay` is the share of the idle
	// objects above capacity removed per second) and clears auto-clear pools when it goes.
	[MonoBehaviourSingleton(false, true)]
	public class PoolManager : MonoBehaviourSingleton<PoolManager>
	{
		private static readonly List<Pool> pools = new List<Pool>();
		private static readonly List<Pool> decaying = new List<Pool>();

		public static void Register(Pool pool)
		{
			lock(pools) {
				if(!pools.Contains(pool)) {
					pools.Add(pool);
				}
			}
		}

		public static void RegisterDecay(Pool pool)
		{
			lock(decaying) {
				decaying.Remove(pool);
				pool.decayDebt = 0;
				if(pool.decay > 0) {
					decaying.Add(pool);
				}
			}
		}

		private void Update()
		{
			lock(decaying) {
				foreach(var pool in decaying) {
					int total = pool.count, taken = pool.countActive;
					int idle = Mathf.Min(total - taken, total - pool.capacity);
					if(idle <= 0 || taken >= pool.decayThreshold * total) {
						pool.decayDebt = 0;
						continue;
					}
					pool.decayDebt += idle * pool.decay * Time.deltaTime;
					int n = Mathf.Min((int)pool.decayDebt, idle);
					if(n > 0) {
						pool.decayDebt -= n;
						pool.Clear(n, 0);
					}
				}
			}
		}

		private void OnDestroy()
		{
			lock(pools) {
				foreach(var pool in pools) {
					if(pool.autoClear) {
						pool.Clear(-1, -1);
					}
				}
			}
		}
	}
}
