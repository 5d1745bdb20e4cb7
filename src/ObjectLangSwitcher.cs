/*
 * Shows the object mapped to the current language and hides the other mapped objects. The mapping
 * and the fallback mode are set in the inspector.
 */
using System;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class ObjectLangSwitcher : BaseLangSwitcherFI {

	[InspectorHeader("Параметры Lang Switcher:")]
	[InspectorMargin(16)]
	public ObjectLangSwitcherSettings settings;

	private MageAppUILang _curentLang;

	protected override void OnChangeLangUI(MageAppUILang newLang)
	{
		if (settings.langObjects == null)
		{
			return;
		}
		// A repeat call for the same language is skipped, except for none, which is always
		// reapplied.
		if (_curentLang == newLang && newLang != MageAppUILang.none)
		{
			return;
		}

        // In uniMode an unmapped language falls back to the none entry; otherwise it falls back to
        // the app's default language.
        if (settings.uniMode)
        {
            _curentLang = settings.langObjects.ContainsKey(newLang) ? newLang : MageAppUILang.none;
        }
        else
        {
            _curentLang = settings.langObjects.ContainsKey(newLang) ? newLang : AppSettings.instance.ui.defaultLang;
        }

		foreach (MageAppUILang lang in settings.langObjects.Keys)
		{
			if (settings.langObjects[lang] != null)
			{
				settings.langObjects[lang].SetActive(false);
			}
		}

		if (settings.langObjects.ContainsKey(_curentLang))
		{
			if (settings.langObjects[_curentLang] != null)
			{
				settings.langObjects[_curentLang].SetActive(true);
			}
		}
		else if (settings.langObjects.ContainsKey(MageAppUILang.none) && settings.langObjects[MageAppUILang.none] != null)
		{
			settings.langObjects[MageAppUILang.none].SetActive(true);
		}
	}

	[Serializable]
	public class ObjectLangSwitcherSettings
	{
		[InspectorMargin(18)]
		[InspectorComment("словарь локализации объектов")]
		public Dictionary<MageAppUILang, GameObject> langObjects;

		[InspectorTooltip("Использовать режим uni выбора объекта (язык none в langObject) для языков с неполной локализацией")]
		public bool uniMode;
	}
}
