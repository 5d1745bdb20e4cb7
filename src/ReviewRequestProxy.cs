using UnityEngine;
using UnityEngine.Events;


public static class ReviewRequestProxy
{
	// Constant 키 Key --------------------------------------------------------------------------->>>
	public const string keyReviewPlayerPrefs = "mtk_Review";

#if UNITY_ANDROID
	private const string urlReview = "market://details?id={0}&reviewId=0";
#else
	private const string urlReview = "https://apps.apple.com/app/id{0}?action=write-review";
#endif
	// <<<---------------------------------------------------------------------------Constant 키 Key


	private static bool _iosOldMode = false;


	/// <summary>
	/// 몇 번 오픈했는지
	/// </summary>
	public static int countOpenReview => PlayerPrefs.GetInt(keyReviewPlayerPrefs, 0);


	public static void SetOldMode(bool iosOldMode = true)
	{
		_iosOldMode = iosOldMode;
	}


	public static bool CanRequestReview()
	{
        return countOpenReview <= 0;
	}


	public static void RequestReview()
	{
		if (!CanRequestReview()) return;
		
		#if UNITY_IOS
		MgCommonUtils.OpenUriWithAudit(keyReviewPlayerPrefs, string.Format(urlReview, AppSettings.instance.appInfo.appId));
		#elif UNITY_ANDROID
		MgCommonUtils.OpenUriWithAudit(keyReviewPlayerPrefs, string.Format(urlReview, AppSettings.instance.appInfo.appId));
		#endif
	}


	public static void OpenReview()
	{
		MgCommonUtils.OpenUriWithAudit(keyReviewPlayerPrefs, string.Format(urlReview, AppSettings.instance.appInfo.appId));
	}
}
