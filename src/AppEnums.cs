/*
 * Shared app-wide enums, a language-change delegate and a date format string. Most enums are
 * Serializable, so stored data keeps their numeric values.
 */
using System;

[ Serializable ]
public enum ApplicationBrand {
	ZenvaLor = 0,
}

[ Serializable ]
public enum ApplicationStore {
	ZenvaLorStore = 0,
}

[ Serializable ]
public enum FVTAction {
	None = 0,
	CreateUIView = 1,
	CloseUIView = 2,
	OpenApp = 3,
}

[ Serializable ]
public enum IAPAction {
	None = 0,
	Nothing = 0,
	Close = 1,
	Restore = 2,
	Purchase = 3,
	PurchaseFull = 4,
	/// <summary>
	/// Value 5 is unused. Existing numbers must stay unchanged so that stored values still read
	/// back correctly.
	/// </summary>
	PurchasePick = 6,
}

/// <summary>
/// Apart from AspectOthers, values rise as the ratio widens, from 5:4 (1.25) to 16:9 (about 1.78),
/// so numeric comparisons follow width.
/// </summary>
[ Serializable ]
public enum MageAppAspectRatio {
	AspectOthers = -2,
	Aspect5by4 = -1,
	Aspect4by3 = 0,
	Aspect3by2 = 1,
	Aspect16by10 = 2,
	Aspect16by9 = 3,
}

/// <summary>
/// Values are ISO 3166-1 numeric codes; UN uses 0, which is not one of them.
/// </summary>
[ Serializable ]
public enum MageAppCountryCode {
	UN = 0,
	AU = 36,
	AT = 40,
	BR = 76,
	BE = 56,
	BY = 112,
	CA = 124,
	CN = 156,
	TW = 158,
	FR = 250,
	DE = 276,
	HK = 344,
	IL = 376,
	IN = 356,
	ID = 360,
	IT = 380,
	JP = 392,
	KZ = 398,
	KR = 410,
	MY = 458,
	MX = 484,
	PT = 620,
	RU = 643,
	SG = 702,
	ES = 724,
	CH = 756,
	TH = 764,
	TR = 792,
	UA = 804,
	US = 840,
	GB = 826,
	UZ = 860,
}

[ Serializable ]
public enum MageAppPlatform {
	unityeditor = 0,
	ios = 8,
	android = 11,
	wsa = 18,
	tvos = 31,
}

[ Serializable ]
public enum MageAppType {
	freemium = 0,
	paid = 1,
	free = 2,
	paywall = 4,
}

[ Serializable ]
public enum MageAppUILang {
	none = 0,
	UNI = 0,
	en = 1,
	ru = 2,
	ja = 3,
	fr = 4,
	es = 5,
	it = 6,
	pt = 7,
	de = 8,
	zh = 9,
	ko = 10,
	tr = 11,
	uk = 12,
	hi = 13,
	id = 14,
	ms = 15,
	/// <summary>
	/// Each regional variant is its base value times 100 plus a variant number. For example, en is
	/// 1, so enGB is 101 and enAU is 102; ms is 15, so msMY is 1501.
	/// </summary>
	enGB = 101,
	enAU = 102,
	esMX = 501,
	ptBR = 701,
	deAT = 801,
	zh_tw = 901,
	msMY = 1501,
}

[ Serializable ]
public enum MageAppUIViewEvent {
	None = 0,
	LangUI = 1,
	/// <summary>
	/// Members are not declared in numeric order: BeforeCreateUIView is 5 and AfterCloseUIView is
	/// 7.
	/// </summary>
	BeforeCreateUIView = 5,
	CancelCreateUIView = 6,
	CreateUIView = 2,
	ShowUIView = 3,
	CloseUIView = 4,
	AfterCloseUIView = 7,
}

/// <summary>
/// Each mode is one bit, so modes combine with bitwise OR; for example, InfoView | HelpView is 3.
/// </summary>
[ Serializable ]
[ Flags ]
public enum MageAppUIViewMode {
	NormalView = 0, None = 0, none = 0, eMageAppUIViewModeMain = 0,
	InfoView = 1,
	HelpView = 2,
	SettingsView = 4,
	CrossPromotionView = 8,
	ParentalGateView = 16,
	BuyFullVersionView = 32,
	FadingView = 64,
	ReviewView = 128,
	InfoWithInAppView = 256,
	InAppView = 512,
	InAppActionView = 1024,
	SceneObjectView = 2048,
	PlayMakerView = 4096,
	DummyView = 8192,
	AppLinksView = 16384,
}

[ Serializable ]
public enum MageAppVideoAdsResult {
	reject = -1,
	failed = 0,
	skipped = 1,
	finished = 2,
}

public static class MgFormatHelper {
	public const string utcDateTimeFormat = "yyyy.MM.dd HH:mm:ss.fff";
}

public enum OrthoboxCountriesNames {
	Bulgarian = 0,
	Belarusian = 1,
	Greek = 2,
	SerboCroatian = 3,
	Russian = 4,
	Ukrainian = 5,
}

public enum ReadyLanguages {
	en = 0,
	ru = 1,
	cn = 2,
	tr = 3,
	sp = 4,
	de = 5,
}

public enum Register {
	Uppercase = 0,
	Lowercase = 1,
}

public enum TKGestureRecognizerState {
	Possible = 0,
	Began = 1,
	FailedOrEnded = 2,
	RecognizedAndStillRecognizing = 3,
	Recognized = 4,
}

[ Flags ]
public enum TKSwipeDirection {
	Left = 1,
	Right = 2,
	Up = 4,
	/// <summary>
	/// Down is 16, not 8, so Vertical is Up | Down = 20 and All is 1 + 2 + 4 + 16 = 23.
	/// </summary>
	Down = 16,
	Horizontal = 3,
	Vertical = 20,
	All = 23,
}

public enum iTweenFSMType {
	all = 0,
	move = 1,
	rotate = 2,
	scale = 3,
	shake = 4,
	position = 5,
	value = 6,
	look = 7,
}

public enum variableType {
	intType = 0,
	stringType = 1,
	floatType = 2,
}
