/*
 * Shows or hides renderers by UI language. DoInitAwake caches the Renderer of each object in two
 * inspector-set maps, skipping entries with no object or no Renderer. OnChangeLangUI turns them on
 * or off for the new language.
 */
using System;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;
// ReSharper disable RedundantAssignment

public class RendererLangSwitcher : BaseLangSwitcherFI
{
    [Serializable]
    public class RendererLangSwitcherSettings
    {
        [InspectorComment(CommentType.None, "Словарь объектов из которого рендерится объект для активного языка")]
        public Dictionary<MageAppUILang, GameObject> activateRendererCurrLang;

        [InspectorComment(CommentType.None, "Словарь объектов из которого рендерятся объекты для неактивных языков")]
        public Dictionary<MageAppUILang, GameObject> deactivateRendererCurrLang;
    }

    [InspectorHeader("Параметры Lang Switcher:")]
    [InspectorMargin(16)]
    public RendererLangSwitcherSettings settings;

    [NonSerialized]
    private Dictionary<MageAppUILang, Renderer> _activateRenderers = new Dictionary<MageAppUILang, Renderer>();

    [NonSerialized]
    private Dictionary<MageAppUILang, Renderer> _deactivateRenderers = new Dictionary<MageAppUILang, Renderer>();

    protected override void OnChangeLangUI(MageAppUILang newLang)
    {
        // In the activate map, only the renderer keyed by the new language is enabled. For
        // example, with en and ru entries and newLang ru, the ru renderer shows and the en one
        // hides.
        foreach (var kvp in _activateRenderers)
        {
            kvp.Value.enabled = kvp.Key == newLang;
        }

        // The deactivate map works the other way round: every renderer is enabled except the one
        // keyed by the new language.
        foreach (var kvp in _deactivateRenderers)
        {
            kvp.Value.enabled = kvp.Key != newLang;
        }
    }

    protected override void DoInitAwake()
    {
        // Either map may be left null in the inspector; a null map is skipped.
        if (settings.activateRendererCurrLang != null)
        {
            foreach (var kvp in settings.activateRendererCurrLang)
            {
                if (kvp.Value != null)
                {
                    var renderObject = kvp.Value.GetComponent<Renderer>();
                    if (renderObject != null)
                    {
                        _activateRenderers.Add(kvp.Key, renderObject);
                    }
                }
            }
        }

        if (settings.deactivateRendererCurrLang != null)
        {
            foreach (var kvp in settings.deactivateRendererCurrLang)
            {
                if (kvp.Value != null)
                {
                    var renderObject = kvp.Value.GetComponent<Renderer>();
                    if (renderObject != null)
                    {
                        _deactivateRenderers.Add(kvp.Key, renderObject);
                    }
                }
            }
        }
    }
}
