/*
 * Common app computations: the UI is laid out for an orthographic size of 768 at 4:3, so a
 * narrower screen needs a larger camera size to keep its width; the screen ratio classified as
 * one of the supported aspects; version codes; store and developer links; and opening a link
 * while counting the opens in PlayerPrefs under an audit key.
 */
using System;
using UnityEngine;

public static class MgCommonUtils
{
	public const float baseOrtographicSizeToUI = 768f;
	public const float baseAspectToUI = 4f / 3f;

	// In the order of MageAppAspectRatio from Aspect5by4 (-1) to Aspect16by9 (3).
	private static readonly float[] aspectRatios = { 5f / 4f, 4f / 3f, 3f / 2f, 16f / 10f, 16f / 9f };

	private static int _cachedWidth = -1, _cachedHeight = -1;
	private static MageAppAspectRatio _cachedAspect;

	// The orthographic size at which the UI view fits the camera: the base size, or more when the
	// camera is narrower than 4:3, e.g. 819.2 at 5:4.
	public static float CalcCamSizeToUIView(Camera cam)
	{
		float aspect = cam != null ? cam.aspect : screenAspect;
		return aspect < baseAspectToUI ? baseOrtographicSizeToUI * baseAspectToUI / aspect : baseOrtographicSizeToUI;
	}

	// World units per UI unit for a view 1 unit in front of the camera: half the visible height
	// there over the UI camera size.
	public static float ScaleUnitToPoint(Camera cam)
	{
		float halfHeight = cam.orthographic ? cam.orthographicSize : Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		return halfHeight / CalcCamSizeToUIView(cam);
	}

	private static float screenAspect
	{
		get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
	}

	// Index into aspectRatios of the ratio nearest to the given one (folded to landscape).
	private static int NearestAspect(float ratio)
	{
		if (ratio < 1f) ratio = 1f / ratio;
		int best = 0;
		for (int i = 1; i < aspectRatios.Length; i++) {
			if (Mathf.Abs(aspectRatios[i] - ratio) < Mathf.Abs(aspectRatios[best] - ratio)) best = i;
		}
		return best;
	}

	// The supported aspect nearest to the camera's ratio, or the screen's without a camera (cached
	// until the screen size changes or ResetAspect): 2:1 gives Aspect16by9, which the anchored
	// widgets tell apart from 16:9 by the camera's ratio itself.
	public static MageAppAspectRatio GetAspectRatio(Camera cam = null)
	{
		if (cam == null && _cachedWidth == Screen.width && _cachedHeight == Screen.height) {
			return _cachedAspect;
		}
		var aspect = (MageAppAspectRatio)(NearestAspect(cam != null ? cam.aspect : screenAspect) - 1);
		if (cam == null) {
			_cachedWidth = Screen.width;
			_cachedHeight = Screen.height;
			_cachedAspect = aspect;
		}
		return aspect;
	}

	// 0 (5:4) to 4 (16:9): the supported ratio nearest to the screen's.
	public static int GetAspectRatioToIndex()
	{
		return NearestAspect(screenAspect);
	}

	public static void ResetAspect()
	{
		_cachedWidth = _cachedHeight = -1;
	}

	// "1.2" gives 1.2.0.0; text that is not dotted numbers gives 1.0.0.0.
	public static Version GetAppVersion(string version)
	{
		int[] parts = new int[4];
		string[] items = (version ?? "").Split('.');
		if (!System.Text.RegularExpressions.Regex.IsMatch(version ?? "", AppConfig.bundleVersionPattern) || items.Length > 4) {
			return new Version(1, 0, 0, 0);
		}
		for (int i = 0; i < items.Length; i++) {
			if (!int.TryParse(items[i], out parts[i])) {
				return new Version(1, 0, 0, 0);
			}
		}
		return new Version(parts[0], parts[1], parts[2], parts[3]);
	}

	// Two decimal digits per part after the major: 1.2.3.4 gives 1020304.
	public static int GetAppBundleCode(Version version)
	{
		return ((version.Major * 100 + version.Minor) * 100 + Math.Max(version.Build, 0)) * 100 + Math.Max(version.Revision, 0);
	}

	// Asset bundles change with major and minor only: 1.2.x.x gives 102.
	public static int GetAssetBundleCode(Version version)
	{
		return version.Major * 100 + version.Minor;
	}

	public static string GetAppStoreUri(string bundleId)
	{
		if (string.IsNullOrEmpty(bundleId)) {
			return string.Empty;
		}
		switch (MgUnityHelper.platform) {
			case MageAppPlatform.ios:
			case MageAppPlatform.tvos:
				return "itms-apps://itunes.apple.com/app/" + bundleId;
			default:
				return "market://details?id=" + bundleId;
		}
	}

	// Empty while AppConfig names no developer id.
	public static string GetAppsDevUri()
	{
		return string.IsNullOrEmpty(AppConfig.idAppsDevUri) ? string.Empty : AppConfig.prefixAppsDevUri + AppConfig.idAppsDevUri;
	}

	// Opens uri (nothing for an empty one) and adds one to the PlayerPrefs int auditKey.
	public static void OpenUriWithAudit(string auditKey, string uri)
	{
		if (string.IsNullOrEmpty(uri)) {
			return;
		}
		Application.OpenURL(uri);
		if (!string.IsNullOrEmpty(auditKey)) {
			PlayerPrefs.SetInt(auditKey, PlayerPrefs.GetInt(auditKey, 0) + 1);
			PlayerPrefs.Save();
		}
	}

	// Counts under "mg_openUri_" + the sender's type name, e.g. "mg_openUri_ReviewButton".
	public static void OpenUriWithAudit(MonoBehaviour sender, string uri)
	{
		OpenUriWithAudit("mg_openUri_" + (sender != null ? sender.GetType().Name : "none"), uri);
	}
}
