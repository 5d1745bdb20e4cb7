/*
 * A Unity base component for tappable buttons. The handlers OnMouseDownMT, OnMouseExitMT and
 * OnMouseUpAsButtonMT lead to Touch(). Touch() checks a static in-progress counter, this widget's
 * own busy state and the overridable DoBreakTouch. It then either calls DoTouch at once or starts
 * a wobble scale reaction that LateUpdate plays through ReactionEffect. When the reaction ends,
 * ReactionEffect records a per-frame scale step and marks the touch complete; LateUpdate then
 * eases the scale back and clears the busy flag. The counter is raised when a touch starts and
 * lowered, clamped at zero, on completion or on destruction mid-touch.
 */
using System;
using UnityEngine;
using FullInspector;

public class ButtonWidgetStd : MonoBehaviour
{
    /// <summary>
    /// Settings are a serializable object edited through FullInspector attributes: InspectorOrder
    /// sets display order and InspectorShowIf hides a field unless the named bool is true.
    /// </summary>
    [Serializable]
    public class ButtonWidgetSettings : BaseObject
    {
        #region start_settings
        [InspectorOrder(1f)]
        public GameObject widget;
        [InspectorOrder(1.1)]
        public bool  parentalGate             = true;

        [InspectorOrder(1.2)]
        public bool  isAudioEffect            = true; 

        [InspectorOrder(1.3)]
        public bool  useMouseDown             = false;

        /// <summary>
        /// Serialized backing for canExecute; widgetCollider is not serialized and is filled in
        /// Awake.
        /// </summary>
        [InspectorHidePrimary]
        [SerializeField]
        protected bool _canExecute = true;

        [NonSerialized, HideInInspector]
        public Collider  widgetCollider;

        [InspectorOrder(1.4)]
        [ShowInInspector()]
        public bool canExecute
        {
            get { return _canExecute; }
            // Setting canExecute also enables or disables the collider found in Awake; before
            // Awake the collider is null and only the flag changes.
            set 
            {
                _canExecute = value;
                if (widgetCollider != null)
                {
                    widgetCollider.enabled = value;
                }
            }
        }

        [InspectorOrder(1.5)]
        [InspectorMargin(8)]
        [InspectorComment("Wobble effect при нажатии")]
        public bool          isTouchEffect    = true;

        [InspectorOrder(1.6)]
        [InspectorShowIf("isTouchEffect")]
        public TouchEffectParameters touchEffect;
        #endregion

        #region advanted_settings

        [InspectorOrder(2f)]
        [InspectorMargin(12)]
        [InspectorComment(CommentType.None, "Дополнительные параметры синхронизации touch")]
        public bool       showAdvncedMode       = false;

        /// <summary>
        /// Number of LateUpdate frames over which the scale eases back after a reaction; 0 snaps
        /// back on the first LateUpdate after completion.
        /// </summary>
        [InspectorOrder(2.1)]
        [InspectorShowIf("showAdvncedMode")]
        public int        afterTouchSkipFrames  = 0;

        [InspectorOrder(2.2)]
        [InspectorShowIf("showAdvncedMode")]
        public bool       ignoreMultiTouch      = true;

        /// <summary>
        /// With the touch effect on, asyncTouch true makes DoTouch run when the reaction starts
        /// rather than after it ends; asyncFrameRunTouch is passed to
        /// MgCoroutineHelper.WaitThenCallback as the delay, and a value of 0 or less calls DoTouch
        /// at once.
        /// </summary>
        [InspectorOrder(2.3)]
        [InspectorShowIf("showAdvncedMode")]
        public bool       asyncTouch            = false;

        [InspectorOrder(2.35)]
        [InspectorShowIf("showAdvncedMode")]
        public int        asyncFrameRunTouch    = 2;

        #endregion

    }
    #region public part


    /// <summary>
    /// Сбрасывает состояние счетчика тачей (обнуление).
    /// </summary>
    public static void ResetTouchInProcess()
    {
        // Clears the count for every instance; touches still running decrement later and the clamp
        // keeps the value at zero.
        __countTouchInProcess = 0;
    }

    /// <summary>
    /// Возвращает состояние счетчика тачей (сколько в процессе).
    /// </summary>
    static public int countTouchInProcess
    {
        get { return __countTouchInProcess; }
    }

    /// <summary>
    /// Состояние тача - true в процессе false свободен
    /// </summary>
    public bool isWidgetTouch
    {
        get { return _isWidgetTouch; }
    }
    /// <summary>
    /// Состояние завершения тача. true когда был вызван DoTouch()
    /// </summary>
    public bool isWidgetTouchComplete
    {
        get { return _isWidgetTouchComplete; }
    }
    /// <summary>
    /// Переопределяет дефолтный размер (scale) показанного объекта (без параметрической анимации - реакции, она автоматом восстанавливается к значению которое было через API).
    /// </summary>
    public void RefreshWidgetScale()
    {
        // Takes the current scale as the new rest scale and clears the delta, so LateUpdate easing
        // stops subtracting a stale step.
        _initialScale = widgetSettings.widget.transform.localScale;
        _selectedScale = _initialScale;
        _deltaScale = Vector3.zero;
    }
    /// <summary>
    /// Переопределяет размер (scale) текущего объекта (без параметрической анимации - реакции, она автоматом восстанавливается к значению которое было через API)
    /// </summary>
    /// <param name="widgetLocalScale">Widget local scale.</param>
    public void UpdateWidgetScale(Vector3 widgetLocalScale)
    {
        widgetSettings.widget.transform.localScale = widgetLocalScale;
        RefreshWidgetScale();
    }
    #endregion
    #region protected part

    virtual protected void DoAwake()
    {
    }
    virtual protected void DoStart()
    {
    }
    /// <summary>
    /// Returning true aborts Touch before any sound or state change; the default blocks the touch
    /// when canExecute is false.
    /// </summary>
    virtual protected bool DoBreakTouch()
    {
        return (!widgetSettings.canExecute);
    }
    virtual protected void DoTouch()
    {
    }
    virtual protected void DoDestroy()
    {
    }
    protected void Touch()
    {
        // The checks run in order: busy anywhere (only if ignoreMultiTouch), busy here, subclass
        // veto. Only a touch that passes all three plays the click and claims the counter.
        if (widgetSettings.ignoreMultiTouch == true && __countTouchInProcess > 0)
        {
            // Свичем занят
            return;
        }
        if (_isWidgetTouch == true && _isWidgetTouchComplete == false)
        {
            // Свичем занят
            return;
        }
        if (DoBreakTouch() == true)
        // оверзагрузка можно запрещать нажимать кнопку для желаемого поведения
        {
            return;
        }
        if(widgetSettings.isAudioEffect == true)
        {
            MgAudioHelper.Click(1, null);
        }
        _isWidgetTouch = true;

        _isWidgetTouchComplete = false;
        __countTouchInProcess++;
        // ReactionEffect now finishes the touch and releases the counter; with asyncTouch false,
        // DoTouch also waits until the reaction ends.
        if (widgetSettings.isTouchEffect == true)
        {
            // запоминаем состояние
            _initialScale = widgetSettings.widget.transform.localScale;
            _startTime = Time.time;
            _isReaction = true;
            if(widgetSettings.asyncTouch == false)
            {
                return;
            }
            else if (widgetSettings.asyncFrameRunTouch <= 0)
            {
                DoTouch();
            }
            else
            {
                StartCoroutine(MgCoroutineHelper.WaitThenCallback(widgetSettings.asyncFrameRunTouch, delegate ()
                {
                    DoTouch();
                }));

            }
            return;
        }
        // With no effect the touch completes at once, but _isWidgetTouch stays true until
        // LateUpdate clears it after afterTouchSkipFrames frames.
        DoTouch();
        _isWidgetTouchComplete = true;
        __countTouchInProcess--;
        if (__countTouchInProcess < 0)
        {
            __countTouchInProcess = 0;
        }

    }

    protected void ReactionEffect()
    {
        // t is the fraction of the duration elapsed: with a duration of 0.3 and 0.15 s since the
        // touch, t = 0.5. WobbleReaction writes newScale and returns whether the reaction goes on.
        Vector3 newScale = Vector3.Scale(_initialScale, widgetSettings.touchEffect.extraScale);
        float t = (Time.time - _startTime) / widgetSettings.touchEffect.duration;
        _isReaction = widgetSettings.touchEffect.WobbleReaction(t, ref newScale);
        if (_isReaction == true)
        {
            if (widgetSettings.widget)
            {
                widgetSettings.widget.transform.localScale = newScale;
            }
        }
        else
        {
            // The leftover offset from the rest scale is split into equal per-frame steps: an
            // offset of 0.2 over 4 frames gives 0.05 per frame. With 0 frames the full offset is
            // stored, but LateUpdate snaps to the rest scale instead of subtracting it.
            _deltaScale = widgetSettings.widget.transform.localScale - _initialScale;
            if (widgetSettings.afterTouchSkipFrames > 0)
            {
                _deltaScale = (1f / widgetSettings.afterTouchSkipFrames) * _deltaScale;
            }
            if (widgetSettings.asyncTouch == false)
            {
                DoTouch();
            }
            _isWidgetTouchComplete = true;
            __countTouchInProcess--;
            if (__countTouchInProcess < 0)
            {
                __countTouchInProcess = 0;
            }
        }
    }
    #endregion



    #region private part

    void Awake()
    {
        _countFrame = 0;
        _isWidgetTouch = false;
        _isWidgetTouchComplete = true;
        if (widgetSettings.widget == null)
        {
            //Что бы не назначать widget выбираем нас
            widgetSettings.widget = this.gameObject;
        }
        // The collider is read from this GameObject even when widget points to another object.
        widgetSettings.widgetCollider = gameObject.GetComponent<Collider>();
        _initialScale = widgetSettings.widget.transform.localScale;
        _selectedScale = _initialScale;
        DoAwake();

    }
    void Start()
    {
        // Scale is read again here, so a change made between Awake and Start becomes the rest
        // scale.
        _initialScale = widgetSettings.widget.transform.localScale;
        _selectedScale = _initialScale;
        DoStart();
    }
    void OnMouseDownMT()
    {
        // In useMouseDown mode a press fires Touch at once; otherwise it only shows the selected
        // scale and waits for the release. _isLeaveMouse records that the press began here.
        if (widgetSettings.canExecute == false)
        {
            return;
        }
        if (widgetSettings.useMouseDown == true)
        {
            Touch();
        }
        else
        {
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
        // Leaving restores the rest scale unless a reaction is playing, and clears _isLeaveMouse
        // so a later release does not fire Touch.
        if (widgetSettings.useMouseDown == false && _isReaction == false && widgetSettings.widget != null)
        {
            widgetSettings.widget.transform.localScale = _initialScale;
        }
        _isLeaveMouse = false;
    }
    void OnMouseUpAsButtonMT()
    {
        // Fires only for a press that began on this widget and did not leave it.
        if (widgetSettings.useMouseDown == false && _isLeaveMouse == true)
        {
            if (widgetSettings.widget != null)
            {
                widgetSettings.widget.transform.localScale = _initialScale;
            }
            Touch();
        }


    }
    void LateUpdate()
    {
        // After completion the scale is stepped back by _deltaScale each frame, then set to the
        // rest scale, and _isWidgetTouch clears, which lets the next touch through. This check
        // runs before ReactionEffect, so easing starts on the LateUpdate after the one in which
        // the reaction finished.
        if (_isWidgetTouch == true && _isWidgetTouchComplete == true)
        {
            // для других объектов. Если сам уже не пофиксил из вне.
            if (_countFrame >= widgetSettings.afterTouchSkipFrames)
            {
                _countFrame = 0;
                _isWidgetTouch = false;
                if (widgetSettings.widget != null)
                {
                    widgetSettings.widget.transform.localScale = _initialScale;
                }
            }
            else
            {
                widgetSettings.widget.transform.localScale -= _deltaScale;
                _countFrame++;
            }
        }
        if (_isReaction == true)
        {
            ReactionEffect();
        }
    }

    void OnDestroy()
    {
        // A widget destroyed mid-touch releases its claim, so the counter does not keep other
        // buttons with ignoreMultiTouch blocked.
        if (_isWidgetTouchComplete == false)
        {
            __countTouchInProcess--;
            if (__countTouchInProcess < 0)
            {
                __countTouchInProcess = 0;
            }
        }
        DoDestroy();
    }

    /// <summary>
    /// Static, so one count is shared by every ButtonWidgetStd and every subclass.
    /// </summary>
    static protected int __countTouchInProcess;

    public ButtonWidgetSettings widgetSettings;


    protected bool _isWidgetTouch;
    /// <summary>
    /// Starts true so a new widget is not treated as busy.
    /// </summary>
    protected bool _isWidgetTouchComplete = true;
    protected int _countFrame;
    private bool _isReaction = false;
    private float _startTime = 0f;
    private Vector3 _initialScale = Vector3.one;
    private Vector3 _selectedScale = Vector3.one;
    private Vector3 _deltaScale = Vector3.zero;
    private bool _isLeaveMouse = false;



    #endregion
}
