using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Collider))]
[DisallowMultipleComponent]
public class FVTSwitchAppButton : MonoBehaviour {

	/// <summary>
	/// Кнопка считает себя неподвижной, если за это время не было никаких тачей. ( Секунды )
	/// </summary>
	public float inactivityTime = 2.0f;
	
	/// <summary>
	/// Включить эффект привлечения внимания к кнопке.
	/// </summary>
	public bool enabledEffect = true;
	
	/// <summary>
	/// Параметры эффекта.
	/// </summary>
	[Header("Wobble effect кнопки:")]
	public TouchEffectParameters touchEffect = new TouchEffectParameters();

	/// <summary>
	/// Камера для определения нажатия на кнопку.
	/// </summary>
	public Camera workCamera;
	
	#region Private variables
	/// <summary>
	/// Собственный нормальный размер объекта.
	/// </summary>
	Vector3 _initialScale = Vector3.one;

	/// <summary>
	/// Стартовое время эффекта прыгания объекта.
	/// </summary>
	float _startTime;

	private TKTapRecognizer _recognizerTap;

	private TKAnyTouchRecognizer _recognizer;

	/// <summary>
	/// флаг - сохранить состояние вначале, что бы вернуть в конце sin multiTouch.
	/// </summary>
	private bool __multiTouchState;

	/// <summary>
	/// This instance is destroying.
	/// </summary>
	private bool _isDestroying;
	/// <summary>
	/// Состояние отлипа от объекта
	/// </summary>
	private bool _isLeaveTouch;
	/// <summary>
	/// Позиция касания в экранных пикселах.
	/// </summary>
	private Vector2 _mousePos2D;
	/// <summary>
	/// Позиция касания для луча камеры.
	/// </summary>
	private Vector3 _mousePos3D;
	/// <summary>
	/// коллайдер объекта.
	/// </summary>
	private Collider _collider;
	/// <summary>
	/// рэйкаст
	/// </summary>
	private Ray _ray;

	#endregion
	#region Tap/EnteredEvent
	/// <summary>
	/// Создаем ресурс.
	/// </summary>
	/// <returns>The init recognizer.</returns>
	private IEnumerator AsyncInitRecognizer()
	{
		// если уже есть, то выходим.
		if (this._recognizerTap != null)
			yield break;

		// два кадра на загрузку ресурса TouchKitManager
		yield return null;
		yield return null;

		this.__multiTouchState = Input.multiTouchEnabled;
		Input.multiTouchEnabled = true;

		// Касание не контроллируемое, спец.объект.
		TKRect recognizerRect = new TKRect(0, 0, Screen.width, Screen.height);
		this._recognizer = new TKAnyTouchRecognizer(recognizerRect);
		this._recognizer.onEnteredEvent += delegate(TKAnyTouchRecognizer r) {
			this._isLeaveTouch = true;
			this.__asyncReaction = false;
		};
		this._recognizerTap = new TKTapRecognizer(0.7f, 6.0f);
		this._recognizerTap.boundaryFrame = recognizerRect;
		this._recognizerTap.gestureRecognizedEvent += delegate(TKTapRecognizer r) { 
			// если уже запущено тушение, то никаких касаний не прокатывает.
			if (this._isDestroying)
				return;

			// координаты позиции в экранных пикселах.
			_mousePos2D = r.touchLocation ();

			// возвращаем значение Z, что бы RayCast выдал точку в камере
			_mousePos3D = new Vector3(_mousePos2D.x, _mousePos2D.y, 0);
			_ray = workCamera.ScreenPointToRay(_mousePos3D);
			RaycastHit hit;
			
			if (this._collider.Raycast(this._ray, out hit, 10000.0f))
			{
				if(r.state == TKGestureRecognizerState.Recognized)
				{
					this._isLeaveTouch = true;
					MgAudioHelper.Click (1.0f, null);
					// открываем full версию
					if (Messenger.eventTable.ContainsKey ("mg_fvtAction")) {
						Messenger.Broadcast<FVTAction> ("mg_fvtAction", FVTAction.OpenApp);
					}
				}
			}
			else
			{
				if (r.state == TKGestureRecognizerState.Recognized)
				{
					// Старт тушения объектов.
					this._isDestroying = true;
					this._isLeaveTouch = true;
					if (Messenger.eventTable.ContainsKey ("mg_fvtAction")) {
						Messenger.Broadcast<FVTAction> ("mg_fvtAction", FVTAction.CloseUIView);
					} else {
						Application.Quit ();
					}
				}
			}
		};
		TouchKit.addGestureRecognizer(this._recognizerTap);
		TouchKit.addGestureRecognizer(this._recognizer);

		this._recognizer.enabled = true;
		this._recognizerTap.enabled = true;
	}
	#endregion

	/// <summary>
	/// Сделать эффект прерываемым если пользователь кликнул.
	/// </summary>
	private bool __asyncReaction;
	/// <summary>
	/// Эффект мнимого включения кнопок. ( Что бы пользователь обратил внимание на кнопку.).
	/// </summary>
	/// <returns>The reaction effect.</returns>
	private IEnumerator AsyncReactionEffect()
	{
		// исключаем в выполнения эффекта дважды.
		if (this.__asyncReaction)
			yield break;

		this.__asyncReaction = true;

		bool isReaction = false;

		while (__asyncReaction) 
		{
			// Ожидаем срабатывания эффекта неподвижности
			float delay = UnityEngine.Random.Range(inactivityTime, inactivityTime + 2.1f);
			yield return new WaitForSeconds(delay);
			_startTime = Time.time;
			isReaction = true;
			while (isReaction && !this._isLeaveTouch) 
			{
			   // Отработка эффекта мнимого включения.
				Vector3 scale = Vector3.Scale(_initialScale, touchEffect.extraScale);
				float time = (Time.time - _startTime) / touchEffect.duration;
				isReaction = touchEffect.WobbleReaction(time, ref scale);
				if (isReaction)
					transform.localScale = scale;
				yield return null;
			}
			isReaction = false;
			if (_isLeaveTouch) 
			{
				 // Последняя команда при выходе из функции.
				transform.localScale = touchEffect.selectedScale;
			} 
			else 
			{
				// Обязательно вернуть объект в нормальный размер, если надо.
				transform.localScale = _initialScale;
			}
		}
	}
	#region Unity
	/// <summary>
	/// Awake функция MonoBehaviour. Инициализация. Кеширует трансформ объекта.
	/// </summary>
	void Awake()
	{
		// сохраняем размер локальный объекта.
		_initialScale = transform.localScale;
		this._collider = GetComponent<Collider> ();
		// если видеокамера не была задана, то берем первую из имеющихся на сцене.
		if (this.workCamera == null && Camera.allCamerasCount >= 1) {
			this.workCamera = Camera.allCameras [0];
		}
		// создаем рекогнайзер.
		StartCoroutine (AsyncInitRecognizer ());

		// оживляем бэграундом, через время.
		if (this.enabledEffect) {
			StartCoroutine (AsyncReactionEffect ());
		}
	}

	/// <summary>
	/// Событие уничтожения объекта.
	/// </summary>
	void OnDestroy() 
	{
		// Возвращаем состояние.
		Input.multiTouchEnabled = __multiTouchState;
		// удаляем рекогнайзер касаний.
		if (this._recognizer != null) {
			TouchKit.removeGestureRecognizer (this._recognizer);
		}
		if (this._recognizerTap != null) {
			TouchKit.removeGestureRecognizer (this._recognizerTap);
		}
		this._recognizer = null;
		this._recognizerTap = null;
	}
	#endregion
}
