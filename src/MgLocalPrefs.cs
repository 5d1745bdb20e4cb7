/*
 * The app's own persisted key-value store, kept apart from the game's PlayerPrefs keys: each
 * value is a string held in PlayerPrefs under "MgLocalPrefs." + key, so it is written to disk
 * by Save and read back by a later run. A missing key reads as null.
 */
using System;
using System.Globalization;
using UnityEngine;

public class MgLocalPrefs
{
	private const string keyPrefix = "MgLocalPrefs.";

	private static MgLocalPrefs _instance;

	private bool _dirty;

	public static MgLocalPrefs instance
	{
		get
		{
			if (_instance == null) {
				_instance = new MgLocalPrefs();
			}
			return _instance;
		}
	}

	public string this[string key]
	{
		get { return HasKey(key) ? PlayerPrefs.GetString(keyPrefix + key) : null; }
		set
		{
			PlayerPrefs.SetString(keyPrefix + key, value ?? string.Empty);
			_dirty = true;
		}
	}

	public bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(keyPrefix + key);
	}

	public bool GetInt(string key, ref int value)
	{
		return GetValue<int>(key, ref value);
	}

	public void SetInt(string key, int value)
	{
		SetValue<int>(key, value);
	}

	// Leaves value unchanged and returns false when the key is missing or its text is not a T.
	public bool GetValue<T>(string key, ref T value)
	{
		string s = this[key];
		if (s == null) {
			return false;
		}
		try {
			if (typeof(T).IsEnum) {
				value = (T)Enum.Parse(typeof(T), s);
			} else {
				value = (T)Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture);
			}
			return true;
		} catch (Exception) {
			return false;
		}
	}

	public void SetValue<T>(string key, T value)
	{
		this[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	// Writes to disk only when something changed since the last save, unless forced.
	public void Save(bool force = false)
	{
		if (_dirty || force) {
			PlayerPrefs.Save();
			_dirty = false;
		}
	}
}
