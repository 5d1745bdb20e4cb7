using System;
using UnityEngine;
using FullInspector;

/// <summary>
/// Деактивирует геймобжект  UIView
/// </summary>
[DisallowMultipleComponent]
public class CloseUIView : ButtonWidget 
{
	#region Inspector
	/// <summary>
	/// ссылка на UI prefab загружаемый.
	/// </summary>
	[InspectorHeader("Настройки закрытия UIView")]
	[InspectorMargin(16)]
	[InspectorCategory("Action")]
	public GameObject UIView;
	
	/// <summary>
	/// Режим закрытия UIView.
	/// </summary>
	[InspectorCategory("Action")]
	public MageAppUIViewMode UIViewMode;
	
	/// <summary>
	/// Выгружать неиспользуемые ресурсы после закрытия.
	/// </summary>
	[InspectorCategory("Action")]
	public bool callUnloadAssets;
	
	/// <summary>
	/// Обрабатывать нажатие Esc.
	/// </summary>
	[InspectorCategory("Action")]
	[InspectorComment(CommentType.None, "Обрабатывать Esc")]
	public bool isHookEsc;
	
	/// <summary>
	/// Фэйдим.
	/// </summary>
	[InspectorCategory("Action")]
	[InspectorComment(CommentType.None, "Эффект перехода")]
	public bool fading = false;

	/// <summary>
	/// Секунд на затемнение.
	/// </summary>
	[InspectorCategory("Action")]
	[InspectorShowIf("fading")]
	public float fadingOutTime = 0.5f;

	/// <summary>
	/// Секунд на осветление.
	/// </summary>
	[InspectorCategory("Action")]
	[InspectorShowIf("fading")]
	public float fadingInTime = 0.5f;
	#endregion

	#region Events
	/// <summary>
	/// перед закрытием страницы. после события - страница будет закрыта
	/// </summary>
	public Action<MonoBehaviour> beforePrefabCloseEvent;
	#endregion

	protected override void DoAwake()
	{
		if (UIView == null) 
        {
            UIView = transform.parent.gameObject;
		}
	}

	/// <summary>
	/// обработка одиночного нажатия мыши
	/// </summary>
	protected void OnAction() 
	{
        if (UIView != null) 
        {
			GameObject.Destroy (UIView);
			UIView = null;
		}
	}

    protected override bool DoBreakTouch() 
    {
        bool breakStatus = base.DoBreakTouch ();
        // если событие прервано, тогда шлем событие о прерванном закрытии
        if(breakStatus) Messenger.Broadcast<MageAppUIViewMode>("MageAppUIViewEvent.breakCloseUIView", this.UIViewMode);
        return breakStatus;
    }

	protected override void DoTouch() 
	{
		if (UIView == null) 
        {
			return;
		}

		if (!this.fading) 
        {
			// Вызов события перед закрытием.
			if(this.beforePrefabCloseEvent != null) this.beforePrefabCloseEvent(this);

			// обработка флагов режима для UIView
			AppState.instance.uiViewMode &= ~this.UIViewMode;
			Messenger.Broadcast<MageAppUIViewMode> ("MageAppUIViewEvent.CloseUIView", this.UIViewMode);
			this.OnAction ();
			Messenger.Broadcast<MageAppUIViewMode> ("MageAppUIViewEvent.AfterCloseUIView", this.UIViewMode);
			return;
		}

		// Вызов события перед закрытием.
		if(this.beforePrefabCloseEvent != null) this.beforePrefabCloseEvent(this);

		// обработка флагов режима для UIView
		AppState.instance.uiViewMode &= ~this.UIViewMode;
		Messenger.Broadcast<MageAppUIViewMode> ("MageAppUIViewEvent.CloseUIView", this.UIViewMode);

		this.widgetSettings.canExecute = false;

		// Предотвратить команды в STATE машину.
		bool lockState = AppState.instance.lockWidgets;
		MageAppUIViewMode mode = this.UIViewMode;
		AppState.instance.lockWidgets = true;

		MgScreenFaderController.Run (Mage.Effects.MageAppFadingMode.OutContinued, this.fadingOutTime);

		base.StartCoroutine (MgCoroutineHelper.WaitThenCallback (this.fadingOutTime + 0.2f, ()=>
		{
			this.widgetSettings.canExecute = true;
			AppState.instance.lockWidgets = lockState;
			this.OnAction ();
			MgScreenFaderController.Run (Mage.Effects.MageAppFadingMode.In, this.fadingInTime);

			Messenger.Broadcast<MageAppUIViewMode> ("MageAppUIViewEvent.AfterCloseUIView", mode);
		}));
	}
	
	/// <summary>
	/// Вызывается при закрытии UIView. Закрывает UIView. 
	/// </summary>
	protected override void DoDestroy() 
	{
		if (AppState.instance.breakScroll) 
        {
			AppState.instance.breakScroll = false;
		}

        if (callUnloadAssets) 
        {
			Resources.UnloadUnusedAssets ();
		}
	}

	void Update() {
		if (!isHookEsc) {
			return;
		}
		
		if (Input.GetKeyUp(KeyCode.Escape) && !AppState.instance.isShowParentalGate) {
			// http://docs.unity3d.com/ScriptReference/Input.ResetInputAxes.html
			// When called, any button or keyboard value that's not resting in its 0 state will be reset to that state. This is useful if you detect input and then use a \GUI control to handle user input. 
			Input.ResetInputAxes();
			Touch();
		}
	}
}
