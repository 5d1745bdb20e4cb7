/*
 * Language selection button: touching it sets the current language in the shared AppState to this
 * button's lang.
 */
using UnityEngine;
using FullInspector;

[DisallowMultipleComponent]
public class SelectLangButton : ButtonWidget
{
    [InspectorHeader("Параметры Select Lang:")]
    [InspectorCategory("Action")]
    [InspectorMargin(16)]
    public MageAppUILang lang;

    private AppState _appState;

    protected override void DoAwake()
    {
        _appState = GlobalSingletonBehaviour<AppState>.instance;
    }

    protected override bool DoBreakTouch()
    {
        // Returns true when this language is already current; DoBreakTouch hands that result back
        // to the base widget.
        return lang == _appState.currentLang;
    }

    protected override void DoTouch()
    {
        _appState.currentLang = lang;
    }
}
