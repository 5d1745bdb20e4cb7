// Stand-in for UnityEngine.Time: a fixed 1/60 s frame; scaled time follows timeScale, real time counts frames.
namespace UnityEngine
{
	public static class Time
	{
		const double Frame = 1.0 / 60.0;
		internal static double now, unscaled;
		static int frames;

		public static float time => (float)now;
		public static float deltaTime => (float)Frame * timeScale;
		public static float unscaledDeltaTime => (float)Frame;
		public static float realtimeSinceStartup => (float)unscaled;
		public static int frameCount => frames;
		public static float timeScale { get; set; } = 1f;

		internal static void StandInAdvance()
		{
			frames++;
			unscaled += Frame;
			now += Frame * timeScale;
		}

		internal static void StandInReset()
		{
			now = unscaled = 0;
			frames = 0;
			timeScale = 1f;
		}
	}
}
