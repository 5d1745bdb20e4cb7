/*
 * Declares I2 Localization's parameter and bundle-loading contracts, the translation request data,
 * and enums for term types, spreadsheet update modes, and input and plural tags.
 */
namespace I2.Loc {
	public interface ILocalizationParamsManager {
		string GetParameterValue( string Param );
	}

	public interface IResourceManager_Bundles {
		T LoadFromBundle<T>( string path ) where T : UnityEngine.Object;
	}

	/// <summary>
	/// Stored in a byte. AutoTranslated_All is 255, with every bit set, so it includes both Normal
	/// (1) and Touch (2).
	/// </summary>
	public enum TranslationFlag : byte {
		AutoTranslated_Normal = 1,
		AutoTranslated_Touch = 2,
		AutoTranslated_All = 255,
	}

	public struct TranslationRequest {
		public string Term;
		public string Text;
		public string LanguageCode;
		public string[] TargetLanguagesCode;
		public string[] Results;
	}

	public enum eLanguageDataFlags {
		DISABLED = 1,
	}

	public enum eSpreadsheetUpdateMode {
		None = 0,
		Replace = 1,
		Merge = 2,
		AddNewTerms = 3,
	}

	public enum eTermType {
		Text = 0,
		Font = 1,
		Texture = 2,
		AudioClip = 3,
		GameObject = 4,
		Sprite = 5,
		Material = 6,
		Object = 7,
	}

	public enum eTransTag_Input {
		Any = 0,
		PC = 1,
		Touch = 2,
	}

	public enum eTransTag_Plural {
		Any = 0,
		Zero = 1,
		One = 2,
		Many = 3,
	}
}

namespace I2.Loc.SimpleJSON {
	public enum JSONBinaryTag {
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,
	}
}
