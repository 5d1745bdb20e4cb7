/*
 * Base behaviour for pressable 2D widgets. It filters presses, plays a scale wobble on the target
 * object, runs the subclass's DoTouch and then eases the object back to its resting scale. A press
 * fires either on mouse down (useMouseDown) or on release over the widget, and both paths end in
 * Touch. Touch checks a static counter shared by every ButtonWidget, the widget's own in-progress
 * flags and DoBreakTouch. With the touch effect on, LateUpdate drives ReactionEffect each frame
 * until the wobble ends; DoTouch runs at that point, or earlier when asyncTouch is set.
 */
#region Imports
using FullInspector;
using System;
using UnityEngine;
#endregion

/// <summary>
/// Абстрактный класс для 2D виджетов кнопок. Использовать в качестве базового класса и переопределить DoTouch (выполняет действие по нажатию).
/// </summary>
public class ButtonWidget : BaseBehavior
{
	#region ButtonWidgetSettings
    [Serializable]
    public class ButtonWidgetSettings
	{
		[InspectorOrder (1)]
        public GameObject widget;
        [NonSerialized]
        [HideInInspector]
        public Collider widgetCollider;
		#region UI
        [InspectorOrder (1.1f)]
		public bool parentalGate = false;
        [InspectorOrder (1.2f)]
        public bool isAudioEffect = true;
		[InspectorHidePrimary]
		[SerializeField]
		protected bool _canExecute = true;
		[InspectorOrder (1.3f)]
		public bool useMouseDown = false;
		
		[InspectorOrder (1.4f)]
		[ShowInInspector]
		public bool canExecute
		{
			get { return _canExecute; }
			set
			{
				// Assigning the flag also toggles the collider found in Awake; before Awake, or
				// with no collider, only the flag changes.
				_canExecute = value;
				if (widgetCollider != null) widgetCollider.enabled = value;
			}
		}
        #endregion

        #region Touch effect
        [InspectorComment ("Wobble effect при нажатии")]
        [InspectorMargin (8)]
        [InspectorOrder (1.5f)]
        public bool isTouchEffect = true;
        [InspectorOrder (1.6f)]
        [InspectorShowIf("isTouchEffect")]
        public TouchEffectParameters touchEffect;
        #endregion

        #region Mouse options
        [InspectorOrder (2)]
        [InspectorMargin(12)]
        [InspectorComment(FullInspector.CommentType.None, "Дополнительные параметры синхронизации touch")]
        public bool showAdvncedMode = false;
        [InspectorOrder (2.1f)]
        [InspectorShowIf("showAdvncedMode")]
        public int afterTouchSkipFrames = 0;
        [InspectorOrder (2.2f)]
        [InspectorShowIf("showAdvncedMode")]
        public bool ignoreMultiTouch = true;
        [InspectorOrder (2.3f)]
        [InspectorShowIf("showAdvncedMode")]
        public bool asyncTouch = false;
        [InspectorOrder (2.35f)]
        [InspectorShowIf("showAdvncedMode")]
        public int asyncFrameRunTouch = 2;
        #endregion
    }
    
	#endregion

	#region Static
	protected const bool usingPlayMaker = true;
    protected const bool isNoAndroid = false;
	#endregion
	
    #region Base widget visual feedback

    /// <summary>
    /// Counts presses whose touch sequence has started but not completed, across all ButtonWidget
    /// instances; with ignoreMultiTouch, a nonzero count blocks every button.
    /// </summary>
    protected static int __countTouchInProcess = 0;

    public static void ResetTouchInProcess()
    {
        __countTouchInProcess = 0;
    }

    public static int countTouchInProcess
    {
        get { return __countTouchInProcess; }
    }

    #endregion

    #region Base widget visual feedback

    [InspectorCategory ("Widget")]
    [InspectorHeader ("Настройки поведения Widget")]
    [InspectorMargin (18)]
    [InspectorOrder (10)]
    public ButtonWidgetSettings widgetSettings = null;

    /// <summary>
    /// Paired with _isWidgetTouchComplete to mark the phases: (false, true) is idle, (true, false)
    /// is reacting, and (true, true) is settling back to rest in LateUpdate.
    /// </summary>
    protected bool _isWidgetTouch = false;

    private bool _isReaction = false;

    private Vector3 _initialScale = Vector3.one;

    private Vector3 _selectedScale = Vector3.one;

    /// <summary>
    /// Per-frame step that LateUpdate subtracts while settling; ReactionEffect computes it when the
    /// wobble ends.
    /// </summary>
    private Vector3 _deltaScale = Vector3.zero;

    private float _startTime = 0f;

    private bool _isLeaveMouse = false;

    protected int _countFrame = 0;

    protected bool _isWidgetTouchComplete = true;

    public bool isWidgetTouch
    {
        get { return _isWidgetTouch; }
    }

    public bool isWidgetTouchComplete
    {
        get { return _isWidgetTouchComplete; }
    }

    #endregion

    #region MonoBehaviour


    public void RefreshWidgetScale()
	{
		if (widgetSettings.touchEffect == null)
		{
			widgetSettings.touchEffect = new TouchEffectParameters ();
		}
		// A zero initialScale in the effect settings means the transform's current local scale is
		// used as the resting scale.
		_initialScale = widgetSettings.touchEffect.initialScale == Vector3.zero ? widgetSettings.widget.transform.localScale : widgetSettings.touchEffect.initialScale;
		
		_selectedScale = _initialScale;
		
		_deltaScale = Vector3.zero;
	}

	public void UpdateWidgetScale(Vector3 widgetLocalScale)
	{
		widgetSettings.widget.transform.localScale = widgetLocalScale;
		RefreshWidgetScale();
	}

	public void UpdateWidgetScale(Vector3 widgetLocalScale, Vector3 effectInitialScale)
	{
		widgetSettings.widget.transform.localScale = widgetLocalScale;
		widgetSettings.touchEffect.initialScale = effectInitialScale;
		RefreshWidgetScale();
	}

    #region Underlying implementation

    /// <summary>
    /// Выполняет неотложные действия при Awake.
    /// </summary>
    protected virtual void DoAwake() { }

    /// <summary>
    /// Выполняет неотложные действия при Start.
    /// </summary>
    protected virtual void DoStart() { }

    /// <summary>
    /// Дополнительное условие прерывания выполнения операции при обработки события нажатия.
    /// </summary>
    /// <returns></returns>
    protected virtual bool DoBreakTouch()
    {
        return !widgetSettings.canExecute;
    }

    /// <summary>
    /// Выполнение действия при нажатии кнопки.
    /// </summary>
    protected virtual void DoTouch() { }
    
    /// <summary>
    /// Выполняет неотложные действия при OnDestroy.
    /// </summary>
    protected virtual void DoDestroy() { }

    #endregion

    protected override void Awake()
    {
        base.Awake();

        _countFrame = 0;
        _isWidgetTouch = false;
        _isWidgetTouchComplete = true;

        #region Fix NULL widget settings
        // Null settings or a null widget are replaced so later code can dereference them; the
        // widget defaults to this object.
        if (widgetSettings == null) widgetSettings = new ButtonWidgetSettings();
        if (widgetSettings.widget == null) widgetSettings.widget = gameObject;
        #endregion

        // The collider comes from this object, not from widgetSettings.widget.
        widgetSettings.widgetCollider = gameObject.GetComponent<Collider>();
        
		RefreshWidgetScale();
		
		DoAwake();
    }

    void Start()
    {
		// Start repeats the scale capture, so a scale changed between Awake and Start becomes the
		// resting scale.
		RefreshWidgetScale();

		DoStart();
    }

    void OnMouseDownMT()
    {
        if (!widgetSettings.canExecute) return;

        if (widgetSettings.useMouseDown)
        {
            Touch();
        }
        else
        {
            // Component-wise product: for example, resting (1, 1, 1) and selectedScale (0.9, 0.9,
            // 1) give (0.9, 0.9, 1) while the press is held.
            _selectedScale = Vector3.Scale(_initialScale, widgetSettings.touchEffect.selectedScale);
            if (widgetSettings.widget != null)
            {
				widgetSettings.widget.transform.localScale = _selectedScale;
            }
        }
        _isLeaveMouse = true;
    }

    void OnMouseExitMT()
    {
        // While a wobble runs, leaving the widget keeps the current scale, because ReactionEffect
        // is setting it each frame.
        if (!widgetSettings.useMouseDown && !_isReaction && widgetSettings.widget != null)
        {
			widgetSettings.widget.transform.localScale = _initialScale;
        }
        _isLeaveMouse = false;
    }

    void OnMouseUpAsButtonMT()
    {
        // Fires only for a press that started on this widget and has not left it since. The
        // pressed scale is undone before Touch so the wobble starts from rest.
        if (!widgetSettings.useMouseDown && _isLeaveMouse)
        {
            if (widgetSettings.widget != null)
            {
				widgetSettings.widget.transform.localScale = _initialScale;
            }
            Touch();
        }
    }

    protected void Touch()
    {
        // Presses are dropped while any button's sequence is in progress (with ignoreMultiTouch),
        // while this widget's own sequence is unfinished, or when DoBreakTouch says so.
        if (widgetSettings.ignoreMultiTouch && __countTouchInProcess > 0) return;

        if (_isWidgetTouch && !_isWidgetTouchComplete) return;

        if (DoBreakTouch()) return;

        if (widgetSettings.isAudioEffect)
        {
            MgAudioHelper.Click(1);
        }

        _isWidgetTouch = true;
        _isWidgetTouchComplete = false;
        __countTouchInProcess += 1;

        if (widgetSettings.isTouchEffect)
        {
            // The resting scale is captured again here. The release path has already undone the
            // pressed scale, and the useMouseDown path never applies it.
            _initialScale = widgetSettings.widget.transform.localScale;
            _startTime = Time.time;
            _isReaction = true;

            // With asyncTouch, the action runs now or after asyncFrameRunTouch through
            // MgCoroutineHelper instead of at the end of the wobble; without asyncTouch,
            // ReactionEffect runs it.
            if (widgetSettings.asyncTouch)
            {
                if (widgetSettings.asyncFrameRunTouch > 0)
                {
                    StartCoroutine(MgCoroutineHelper.WaitThenCallback(widgetSettings.asyncFrameRunTouch, delegate
                       {
                           DoTouch();
                       }));
                }
                else
                {
                    DoTouch();
                }
            }
        }
        else
        {
            // Without the effect, the action runs at once and the sequence completes in the same
            // call, so the shared count goes up and straight back down.
            DoTouch();
            _isWidgetTouchComplete = true;
            __countTouchInProcess -= 1;
            if (__countTouchInProcess < 0) __countTouchInProcess = 0;
        }
    }

    protected void ReactionEffect()
    {
        Vector3 calScale = Vector3.Scale(_initialScale, widgetSettings.touchEffect.extraScale);
        // Fraction of the duration elapsed: for example, 0.25 s after the press with a duration of
        // 0.5 gives 0.5. WobbleReaction receives it along with calScale (rest times extraScale) by
        // reference and returns whether the wobble continues.
        float curLerpTime = (Time.time - _startTime) / widgetSettings.touchEffect.duration;

        _isReaction = widgetSettings.touchEffect.WobbleReaction(curLerpTime,ref calScale);
        if (_isReaction)
        {
            if (widgetSettings.widget)
            {
                widgetSettings.widget.transform.localScale = calScale;
            }
        }
        else
        {
            // When the wobble ends, the remaining offset from rest is split into
            // afterTouchSkipFrames equal steps: a scale 0.2 above rest with 4 frames gives 0.05
            // per frame. With zero frames the whole offset is kept, but LateUpdate then resets
            // straight to rest.
            _deltaScale = widgetSettings.widget.transform.localScale - _initialScale;
            if (widgetSettings.afterTouchSkipFrames > 0)
            {
                _deltaScale = (1f / widgetSettings.afterTouchSkipFrames) * _deltaScale;
            }

            if (!widgetSettings.asyncTouch)
            {
                DoTouch();
            }
            // Marking the sequence complete starts the settling phase in LateUpdate and releases
            // this press from the shared count.
            _isWidgetTouchComplete = true;
            __countTouchInProcess -= 1;
            if (__countTouchInProcess < 0) __countTouchInProcess = 0;
        }
    }

    void LateUpdate()
    {
        // Settling subtracts one step per frame for afterTouchSkipFrames frames. It then snaps to
        // the exact resting scale, removing any accumulated drift, and clears _isWidgetTouch.
        if (_isWidgetTouch && _isWidgetTouchComplete)
        {
            if (_countFrame < widgetSettings.afterTouchSkipFrames)
            {
                widgetSettings.widget.transform.localScale -= _deltaScale;
                _countFrame += 1;
            }
            else
            {
                _countFrame = 0;
                _isWidgetTouch = false;
                if (widgetSettings.widget)
                {
                    widgetSettings.widget.transform.localScale = _initialScale;
                }
            }
        }

        if (_isReaction) ReactionEffect();
    }
    
    void OnDestroy()
    {
        // A widget destroyed mid-sequence releases its share of the count; otherwise, with
        // ignoreMultiTouch, every other button would stay blocked.
        if (!_isWidgetTouchComplete)
        {
            __countTouchInProcess -= 1;
            if (__countTouchInProcess < 0) __countTouchInProcess = 0;
        }

        DoDestroy();
    }
	
	#endregion
}
