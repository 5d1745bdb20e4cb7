// Stand-in for UnityEngine.Screen and SleepTimeout: a settable screen size (1024x768 by default), dpi from StandIn.Device.
namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int w = 1024, h = 768;

		public static int width => w;
		public static int height => h;
		public static float dpi => StandIn.Device.Dpi;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			w = width;
			h = height;
		}

		internal static void StandInReset()
		{
			w = 1024;
			h = 768;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
