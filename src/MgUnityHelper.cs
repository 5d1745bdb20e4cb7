/*
 * Engine-facing helpers: the running platform as MageAppPlatform, and settings assets loaded
 * from Resources (subPath + assetName; ext names the editor file type and is only reported).
 * A missing asset is logged and replaced by a fresh instance with default values.
 */
using UnityEngine;

public static class MgUnityHelper
{
	public static MageAppPlatform platform
	{
		get
		{
			switch (Application.platform) {
				case RuntimePlatform.IPhonePlayer: return MageAppPlatform.ios;
				case RuntimePlatform.Android: return MageAppPlatform.android;
				case RuntimePlatform.tvOS: return MageAppPlatform.tvos;
				default: return MageAppPlatform.unityeditor;
			}
		}
	}

	public static T CreateFromResources<T>(string subPath, string assetName, string ext) where T : ScriptableObject
	{
		T asset = Resources.Load<T>(subPath + assetName);
		if (asset == null) {
			Debug.LogWarning("MgUnityHelper: no asset Resources/" + subPath + assetName + ext + ", using defaults");
			asset = ScriptableObject.CreateInstance<T>();
		}
		return asset;
	}
}
