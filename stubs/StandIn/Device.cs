// Stand-in device facts (no Unity counterpart): what Application, Screen and the device services report; tests may change
// them, StandIn.Engine.Reset restores the defaults.
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
	public static class Device
	{
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static HashSet<string> InstalledApps = new HashSet<string>();
		public static int ApiLevel = 29;
		public static float Dpi = 160f;
		public static string Clipboard = "";
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		internal static void StandInReset()
		{
			Platform = RuntimePlatform.Android;
			SystemLanguage = SystemLanguage.English;
			InstalledApps = new HashSet<string>();
			ApiLevel = 29;
			Dpi = 160f;
			Clipboard = "";
			InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
