using System;
using UnityEngine;
using FullInspector;

/// <summary>
/// Делает активным геймобжект UIView, если его не существует-создает его.
/// </summary>
[DisallowMultipleComponent]
public class ActiveUIView : ButtonWidget 
{    
    #region Inspector
	/// <summary>
	/// Режим UIView.
	/// </summary>
	[InspectorMargin(16)]
	[InspectorOrder(1)]
    [InspectorHeader("Параметры Active UIView")]
    [InspectorCategory("Action")]
	public MageAppUIViewMode modeUIView;

    /// <summary>
    /// ссылка на UI prefab загружаемый.
    /// </summary>
    [InspectorCategory("Action")]
    [InspectorOrder(1.1)]
    public GameObject UIView;

    /// <summary>
    /// Если MakeActive==true то UIView становится активным.
    /// </summary>
    [InspectorCategory("Action")]
    [InspectorOrder(1.2)]
    [InspectorComment(CommentType.Info, "Если makeActive == true то UIView делается активным")]
    public bool makeActive = true;
    
    /// <summary>
    /// Вызов метода AsyncFading при переключении UIView.
    /// </summary>
    [InspectorCategory("Action")]
    [InspectorComment(CommentType.None, "Эффект перехода")]
    public bool fading = false;

    /// <summary>
    /// Затемняем текущую сцену в течение ... секунд.
    /// </summary>
    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingOutTime = 0.5f; // seconds

    /// <summary>
    /// Осветляем новую сцену в течение ... секунд.
    /// </summary>
    [InspectorCategory("Action")]
    [InspectorShowIf("fading")]
    public float fadingInTime = 0.5f;
    #endregion

    private AppState _appState;

    protected override void DoAwake ()
    {
        base.DoAwake ();
        this._appState = AppState.instance;
    }

    protected override bool DoBreakTouch() 
    {
        return !this.widgetSettings.canExecute || this._appState.lockWidgets;
    }

    /// <summary>
    /// обработка одиночного нажатия мыши на текущий UIView.
    /// </summary>
    protected void DoAction() 
    {
        if (this.UIView != null) 
        {
            this.UIView.SetActive(makeActive);
        }
    }

	/// <summary>
	/// обработка одиночного нажатия мыши на текущий UIView с эффектом перехода
	/// </summary>
	protected void OnAction() 
    {
		if (!this.fading) 
        {
			this.DoAction ();
			return;
		}

        this.widgetSettings.canExecute = false;

        MgScreenFaderController.Run(Mage.Effects.MageAppFadingMode.OutContinued, this.fadingOutTime);
        base.StartCoroutine(MgCoroutineHelper.WaitThenCallback(this.fadingOutTime + 0.2f, ()=>
        {
            this.DoAction();

            MgScreenFaderController.Run(Mage.Effects.MageAppFadingMode.In, this.fadingInTime);
            base.StartCoroutine(MgCoroutineHelper.WaitThenCallback(1, ()=>
            {
                base.StartCoroutine(MgCoroutineHelper.WaitThenCallback(this.fadingInTime, ()=> {
                    // прошло fadingInTime, экран осветлен. Снова разрешаем обработку 
                    this.widgetSettings.canExecute = true;
                }));
            }));
        }));
	}

	/// <summary>
	/// Обработка нажатия
	/// </summary>
    protected override void DoTouch() 
    {	        
        if (this.UIView == null) 
        {
            return;
        }	
        if (!this.widgetSettings.canExecute || this._appState.lockWidgets) return;

		if (this.makeActive) 
        {
			this._appState.uiViewMode |= this.modeUIView;
			Messenger.Broadcast<MageAppUIViewMode>("MageAppUIViewEvent.BeforeCreateUIView", this.modeUIView);
		} 
        else 
        {
			this._appState.uiViewMode = (MageAppUIViewMode)((int)this._appState.uiViewMode & ~(int)this.modeUIView);
			Messenger.Broadcast<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView", this.modeUIView);
		}

        if (this.widgetSettings.parentalGate) 
        {

            this._appState.parentalGateSvc.CreateUIView(( p )=> {

                this.OnAction ();

            }, ( r )=> {

                if(this.makeActive)
                {
                    this._appState.uiViewMode = (MageAppUIViewMode)((int)this._appState.uiViewMode & ~(int)this.modeUIView);
                    if (Messenger.eventTable.ContainsKey("MageAppUIViewEvent.CancelCreateUIView"))
                    {
                        Messenger.Broadcast<MageAppUIViewMode>("MageAppUIViewEvent.CancelCreateUIView", this.modeUIView);
                    }
                }
            });

        } 
        else 
        {
			this.OnAction ();
		}

	}
}
