/*
 * Keeps a message body that is cleared whenever the UI language event fires. The listener is added
 * in DoAwake after the base analytics setup and removed in DoDestroy before the base destroy event
 * is logged.
 */
#region Imports
using UnityEngine;
using UnityEngine.Analytics;
#endregion

/// <summary>
/// Запрашивает открытие почтового приложения ОС с подготовленным сообщением разработчику.
/// </summary>
[DisallowMultipleComponent]
public class SupportButton : BaseOpenUrlButton
{
    #region SupportButtonParameters

    private string _subject = string.Empty;

    private string _body = string.Empty;

    #endregion

    #region MonoBehaviour
    
    protected void OnChangeLangUI(MageAppUILang newLang)
    {
        _body = string.Empty;
    }

    protected override void DoAwake()
    {
        base.DoAwake();

        Messenger.AddListener<MageAppUILang>("MageAppUIViewEvent.LangUI", OnChangeLangUI);
    }

    protected override void DoDestroy()
    {
        // Removal is attempted only while the event table holds this event's key.
        if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.LangUI"))
        {
            Messenger.RemoveListener<MageAppUILang>("MageAppUIViewEvent.LangUI", OnChangeLangUI);
        }

        base.DoDestroy();
    }

    public override string GetUri()
    {
        // An empty URI makes the base DoTouch return before logging or opening anything.
        return string.Empty;
    }

    #endregion
}
