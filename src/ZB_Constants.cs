/// <summary>
/// Groups fixed string keys by where they apply: PlayMaker global variable names, a PlayerPrefs key
/// for the background sound switch, and scene names. Because they are const, the values are copied
/// into calling code at compile time, so changing one requires the callers to be rebuilt.
/// </summary>
public static class ZB_ConstantVariable {
	public static class PlayMakerGlobal {
		public const string BACKGROUND_SOUND_INSTANCE = "ZB/BackGroundSound";
		public const string GAME_LANGUAGE_GLOBAL = "FunnyFoods/AppLang";
	}
	public static class PlayerPrefsName {
		public const string ON_OFF_BACKGROUND_SOUND = "BackGroundSound";
	}
	public static class SceneInGame {
		public const string MAIN_MENU_SCENE = "StartStartScreen";
		public const string HALLOWEEEN_SCENE = "halloweenScene";
	}
}

public enum ZB_KeyNameIntFromRemoteSettings {
	RATE_US_AFTER_FIRST_SHOW = 0,
	RATE_US_FIRST_SHOW = 1,
}

public enum ZB_KeyNameStringFromRemoteSettings {
	RATE_US_MODE = 0,
	TEXT_RWYES = 1,
	TEXT_RWNO = 2,
	TEXT_SETTINGS_SUPPORT = 3,
	TEXT_SETTINGS_RATEUS = 4,
	TEXT_SETTINGS_LINK_DEVELOPER_SITE = 5,
	CROSS_SEQUENCE = 6,
	TEXT_RWSLOGAN = 7,
	ADS_BANNER_SCENE = 8,
	NO_ADS_TEXT = 9,
}

public enum ZB_ManagerNamesForPlayerPrefs {
	OpenParentGateRateUs = 0,
	FirstShowRateUs = 1,
	ShowRateUs = 2,
	ReloadGameForADS = 3,
}
