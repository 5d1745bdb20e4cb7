/*
 * Moves the transform to a local position set per language in an inspector dictionary, with a
 * fallback position for languages that have no entry.
 */
using System;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

[DisallowMultipleComponent]
public class PositionLangSwitcher : BaseLangSwitcherFI
{
    public PositionLangSwitcherSettings localPositions;

    protected override void OnChangeLangUI(MageAppUILang newLang)
    {
        transform.localPosition = localPositions.positions.SafeGet(newLang, _defLocalPosition);
    }

    Vector3 _defLocalPosition = Vector3.zero;

    protected override void DoInitAwake()
    {
        // The fallback is the none entry if present, otherwise the default language's entry. If
        // neither exists, the dictionary indexer throws during Awake.
        if (localPositions.positions.ContainsKey(MageAppUILang.none))
        {
            _defLocalPosition = localPositions.positions[MageAppUILang.none];
        }
        else
        {
            _defLocalPosition = localPositions.positions[GlobalSingletonBehaviour<AppState>.instance.defaultLang];
        }
        // Applies the current language once here, and BaseLangSwitcherFI then calls OnChangeLangUI
        // with the same value.
        transform.localPosition = localPositions.positions.SafeGet(GlobalSingletonBehaviour<AppState>.instance.currentLang, _defLocalPosition);
    }

    [Serializable]
    public class PositionLangSwitcherSettings
    {
        [InspectorComment(CommentType.None, "localPosition для активного языка. None - как значение поумолчанию.")]
        public Dictionary<MageAppUILang, Vector3> positions;
    }
}
