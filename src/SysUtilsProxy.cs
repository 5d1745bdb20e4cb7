/*
 * Device facts and services the game asks the operating system for, answered here by the device
 * stand-in (StandIn.Device): screen diagonal in inches, Android API level, installed apps, free
 * disk space (megabytes on the drive holding the app's data) and opening another app.
 */
using System;
using System.IO;
using UnityEngine;

public static class SysUtilsProxy
{
	public static bool isTV { get { return Application.platform == RuntimePlatform.tvOS; } }

	// 0 off Android.
	public static int apiLevel
	{
		get { return Application.platform == RuntimePlatform.Android ? StandIn.Device.ApiLevel : 0; }
	}

	// 0 when the screen reports no dpi.
	public static float screenSize
	{
		get
		{
			float dpi = Screen.dpi;
			if (dpi <= 0f) return 0f;
			return Mathf.Sqrt((float)Screen.width * Screen.width + (float)Screen.height * Screen.height) / dpi;
		}
	}

	public static long freeDiskSpace
	{
		get
		{
			string path = Path.GetFullPath(Application.persistentDataPath);
			DriveInfo best = null;
			foreach (DriveInfo drive in DriveInfo.GetDrives()) {
				try {
					string root = drive.RootDirectory.FullName;
					if (drive.IsReady && path.StartsWith(root, StringComparison.Ordinal) && (best == null || root.Length > best.RootDirectory.FullName.Length)) {
						best = drive;
					}
				} catch (Exception) {
				}
			}
			return best != null ? best.AvailableFreeSpace / (1024 * 1024) : 0;
		}
	}

	public static bool AppIsInstalled(string appId)
	{
		return !string.IsNullOrEmpty(appId) && StandIn.Device.InstalledApps.Contains(appId);
	}

	// Opens the installed app (reported in the log); false when it is not installed.
	public static bool OpenApp(string appId, bool newTask)
	{
		if (!AppIsInstalled(appId)) {
			return false;
		}
		Debug.Log("OpenApp " + appId + (newTask ? " (new task)" : ""));
		return true;
	}
}
