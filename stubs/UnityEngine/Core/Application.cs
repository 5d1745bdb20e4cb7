// Stand-in for UnityEngine.Application, RuntimePlatform, SystemLanguage and NetworkReachability: device facts come from
// StandIn.Device; OpenURL and Quit only report through the log.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, tvOS = 31 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		static bool raising;

		public static RuntimePlatform platform => StandIn.Device.Platform;
		public static SystemLanguage systemLanguage => StandIn.Device.SystemLanguage;
		public static NetworkReachability internetReachability => StandIn.Device.InternetReachability;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			get
			{
				// Unity picks a fixed per-platform folder; here the path comes from
				// STANDIN_DATA_PATH or a folder under the system temp path, created on every read.
				var path = Environment.GetEnvironmentVariable("STANDIN_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "standin-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void Quit() => Debug.Log("Application.Quit");

		internal static void StandInRaiseLog(string condition, string stackTrace, LogType type)
		{
			if (raising || logMessageReceived == null) return;
			raising = true;
			try { logMessageReceived(condition, stackTrace, type); }
			catch (Exception) { }
			finally { raising = false; }
		}

		internal static void StandInReset()
		{
			logMessageReceived = null;
			targetFrameRate = -1;
		}
	}
}
