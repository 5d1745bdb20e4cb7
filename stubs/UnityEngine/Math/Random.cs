// Stand-in for UnityEngine.Random: deterministic pseudo-random numbers (seeded System.Random, re-seeded with 0 on engine reset).
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random(0);

		internal static void StandInReset() { rng = new System.Random(0); }

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// 0..1, both ends included, as in Unity
		public static float value => rng.Next(0, 16777217) / 16777216f;

		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		public static int Range(int minInclusive, int maxExclusive) {
			if (minInclusive < maxExclusive) return rng.Next(minInclusive, maxExclusive);
			if (minInclusive == maxExclusive) return minInclusive;
			return maxExclusive + 1 + rng.Next(0, minInclusive - maxExclusive);
		}
	}
}
