/*
 * Same language-switch lifecycle as the plain MonoBehaviour base, but built on the FullInspector
 * behaviour. The order is base.Awake first, then the subclass setup hook, the initial language and
 * the subscription.
 */
using FullInspector;
using UnityEngine;

public class BaseLangSwitcherFI : BaseBehavior<FullInspector.FullSerializerSerializer>
{
	protected override void Awake()
	{
        base.Awake();
		DoInitAwake();
		OnChangeLangUI(GlobalSingletonBehaviour<AppState>.instance.currentLang);
		Messenger.AddListener<MageAppUILang>("MageAppUIViewEvent.LangUI", OnChangeLangUI);
	}

	protected virtual void OnChangeLangUI(MageAppUILang newLang)
	{
	}

	protected virtual void DoInitAwake()
	{
	}

	private void OnDestroy()
	{
		if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.LangUI"))
		{
			Messenger.RemoveListener<MageAppUILang>("MageAppUIViewEvent.LangUI", OnChangeLangUI);
		}
	}
}
