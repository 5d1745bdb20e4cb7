// Stand-in for I2 Localization's LocalizationManager (I2.Loc): the languages (name, code) come from the resource
// "I2Languages" ({"languages":[{"name":"English","code":"en"},...]}); the current one starts as the device's
// system language when listed, else the first; setting a language that is not listed changes nothing.
using System;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		[Serializable]
		class LanguageList { public Language[] languages; }

		[Serializable]
		class Language { public string name; public string code; }

		static Language[] languages;
		static Language current;

		static Language[] Languages
		{
			get
			{
				if (languages == null)
				{
					var asset = Resources.Load<TextAsset>("I2Languages");
					languages = (asset ? JsonUtility.FromJson<LanguageList>(asset.text).languages : null) ?? new Language[0];
				}
				return languages;
			}
		}

		static Language Current => current ??= Find(Application.systemLanguage.ToString()) ?? (Languages.Length > 0 ? Languages[0] : null);

		public static string CurrentLanguage
		{
			get => Current?.name ?? "";
			set => current = Find(value) ?? current;
		}

		public static string CurrentLanguageCode => Current?.code ?? "";

		public static bool HasLanguage(string language) => Find(language) != null;

		static Language Find(string name) => Array.Find(Languages, l => l.name == name);

		internal static void StandInReset()
		{
			languages = null;
			current = null;
		}
	}
}
