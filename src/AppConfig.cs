/*
 * Holds application-wide constants: object-name prefixes, asset name suffixes, wait intervals and
 * frame counts, an image extension, storage container names and shader property names for alpha
 * textures. Because they are const, their values are compiled into every caller, so a change needs
 * those callers recompiled.
 */
using UnityEngine;

public static class AppConfig
{
	public const string prefixMageToolkit = "";
	/// <summary>
	/// Anchored at both ends, so the whole string may contain only digits and dots. For example,
	/// "1.2.3" matches and "1.2b" does not.
	/// </summary>
	public const string bundleVersionPattern = @"^([\d\.]+)$";
	public const string defaultProductName = "";
	public const string dlcPrefixServiceUri = "";
	public const string defaultCompanyName = "";
	public const string defaultPrefixBundleId = "";
	public const string defaultUrlHome = "";
	public const string defaultSuffixContentUri = "";
	public const string emailFeedback = "";
	public const string prefixAppsDevUri = "";
	public const string idAppsDevUri = "";
	
	public const string nameUIContainer = "UIContainer";
	public const string prefixAutoObject = "_auto_";
	public const string prefixAutoGlobalSingleton = "_autoGlobal_";
	public const string prefixFVTAutoObject = "_fvtAuto_";

	public const string langToUniAssets = "uni";
	public const string sufixToUniAssets = "_uni";
	public const string sufixToAlphaTexture = "_Alpha";
	public const string sufixToMesh = "_mesh";
	public const string sufixToPortrait = "_P";
	
	/// <summary>
	/// The float waits are fractional intervals; the int values below them are counts of frames.
	/// </summary>
	public const float timeWaitQuantium = 0.05f;
	public const float timeWaitFinishing = 0.2f;
	public const float timeWaitUnload = 0.25f;
	public const float timeWaitFrame = 0.12f;
	public const float timeWaitRunServices = 1.0f;
	public const int frameWaitAsync = 3;
	public const int frameWaitAsyncShort = 1;
	public const int fvtFrameWaitAsync = 5;

	public const string imageFileExt = ".png";
	
	public const int minApiLevelToPush = 16;

	public const string azureBlobUrl = "";
	public const string azureStorageAccount = "";
	public const string azureKey = "";

	public const string OVHStorageUrl = "";
	public const string OVHContainer = "";
	public const string OVHStorageAccount = "";
	public const string OVHKey = "";

	public const string AppConfigContainer = "app-config";
	public const string AppCommunicationContainer = "app-communication";
	public const string AppFilesContainer = "app-files";
	public const string BuildModeContainer = "release";
	
	/// <summary>
	/// This is static readonly rather than const because an array can't be const. The reference is
	/// fixed, but the array's elements can still be assigned.
	/// </summary>
	public static readonly string[] propAlphaTextureInShader = new string[]{"_MainTex_Alpha", "_AlphaMap"};
}
