/*
 * Extension and static helpers used across the game: null-safe dictionary access, enum <-> text,
 * the UTC timestamps of the local prefs, log prefixes, the app language <-> system language
 * mapping, and GameObject lookups and transforms.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Beldero.Utils;

public static class MgUnityExtension
{
	public static V SafeGet<K, V>(this IDictionary<K, V> dict, K key, V defValue)
	{
		V value;
		return dict != null && key != null && dict.TryGetValue(key, out value) ? value : defValue;
	}

	public static void SafeSet<K, V>(this IDictionary<K, V> dict, K key, V value)
	{
		if (dict != null && key != null) {
			dict[key] = value;
		}
	}

	// The value for key, else the value for defKey, else default(V).
	public static V SafeGetByDefKey<K, V>(this IDictionary<K, V> dict, K key, K defKey)
	{
		return SafeGet(dict, key, SafeGet(dict, defKey, default(V)));
	}

	// Gives every value of the enum K a key: missing keys get defValue, and with overwrite so do
	// the keys already present.
	public static Dictionary<K, V> DefValueForEnumKey<K, V>(Dictionary<K, V> dict, V defValue, bool overwrite) where K : struct, Enum
	{
		foreach (K key in Enum.GetValues(typeof(K))) {
			if (overwrite || !dict.ContainsKey(key)) {
				dict[key] = defValue;
			}
		}
		return dict;
	}

	public static string ConvertToString<T>(this T value) where T : struct, Enum
	{
		return value.ToString();
	}

	public static string GetName<T>(this T value) where T : struct, Enum
	{
		return Enum.GetName(typeof(T), value);
	}

	public static T ConvertToEnum<T>(string value, T defValue = default(T)) where T : struct, Enum
	{
		T result;
		return Enum.TryParse<T>(value, true, out result) ? result : defValue;
	}

	// Reads a time written as MgFormatHelper.utcDateTimeFormat in UTC; unreadable text gives
	// DateTimeOffset.MinValue.
	public static DateTimeOffset ToUtcDateTime(string value)
	{
		DateTimeOffset result;
		foreach (var culture in new[] { CultureInfo.InvariantCulture, CultureInfo.CurrentCulture }) {
			if (DateTimeOffset.TryParseExact(value, MgFormatHelper.utcDateTimeFormat, culture, DateTimeStyles.AssumeUniversal, out result)) {
				return result;
			}
		}
		return DateTimeOffset.MinValue;
	}

	// Prefixes the time since start-up, e.g. "[12.350] message".
	public static string AddTime(this string message)
	{
		return "[" + Time.realtimeSinceStartup.ToString("0.000", CultureInfo.InvariantCulture) + "] " + message;
	}

	// Pairs by index: each app language with its system language (Chinese and ChineseSimplified both give zh).
	private static readonly MageAppUILang[] pairLangs = {
		MageAppUILang.en, MageAppUILang.ru, MageAppUILang.ja, MageAppUILang.fr, MageAppUILang.es, MageAppUILang.it, MageAppUILang.pt,
		MageAppUILang.de, MageAppUILang.zh, MageAppUILang.zh, MageAppUILang.zh_tw, MageAppUILang.ko, MageAppUILang.tr, MageAppUILang.uk,
		MageAppUILang.id,
	};
	private static readonly SystemLanguage[] pairSystem = {
		SystemLanguage.English, SystemLanguage.Russian, SystemLanguage.Japanese, SystemLanguage.French, SystemLanguage.Spanish,
		SystemLanguage.Italian, SystemLanguage.Portuguese, SystemLanguage.German, SystemLanguage.Chinese, SystemLanguage.ChineseSimplified,
		SystemLanguage.ChineseTraditional, SystemLanguage.Korean, SystemLanguage.Turkish, SystemLanguage.Ukrainian, SystemLanguage.Indonesian,
	};

	// A regional variant (base * 100 + n) without its own system language maps as its base does;
	// languages the system enum lacks (hi, ms) give Unknown.
	public static SystemLanguage ToSystemLanguage(MageAppUILang lang)
	{
		int i = Array.IndexOf(pairLangs, lang);
		if (i >= 0) return pairSystem[i];
		return (int)lang > 100 ? ToSystemLanguage((MageAppUILang)((int)lang / 100)) : SystemLanguage.Unknown;
	}

	public static MageAppUILang ToMageAppUILang(this SystemLanguage lang)
	{
		int i = Array.IndexOf(pairSystem, lang);
		return i >= 0 ? pairLangs[i] : MageAppUILang.none;
	}

	// The child of that name: a direct child first, else the first match deeper down.
	public static GameObject FindChild(this GameObject go, string name)
	{
		Transform child = go.transform.Find(name);
		if (child != null) {
			return child.gameObject;
		}
		foreach (Transform t in go.transform) {
			GameObject found = t.gameObject.FindChild(name);
			if (found != null) return found;
		}
		return null;
	}

	// The hierarchy path from the root, e.g. "Canvas/Menu/Button".
	public static string GetFullName(this GameObject go)
	{
		return go.transform.HierarchyPath();
	}

	// Sets the world (lossy) scale by dividing it by the parent's world scale on each axis.
	public static void SetGlobalScale(this GameObject go, Vector3 scale)
	{
		Transform parent = go.transform.parent;
		if (parent != null) {
			Vector3 p = parent.lossyScale;
			scale = new Vector3(p.x != 0f ? scale.x / p.x : 0f, p.y != 0f ? scale.y / p.y : 0f, p.z != 0f ? scale.z / p.z : 0f);
		}
		go.transform.localScale = scale;
	}

	public static void SetGlobalScale(this GameObject go, float x, float y, float z)
	{
		go.SetGlobalScale(new Vector3(x, y, z));
	}

	public static bool IsAnimationPlaying(this GameObject go)
	{
		Animation anim = go.GetComponent<Animation>();
		return anim != null && anim.isPlaying;
	}

	// Calls action on every T on the object and its descendants, inactive ones included.
	public static void ForComponentsInChildren<T>(this GameObject go, Action<T> action) where T : Component
	{
		foreach (T component in go.GetComponentsInChildren<T>(true)) {
			action(component);
		}
	}
}
