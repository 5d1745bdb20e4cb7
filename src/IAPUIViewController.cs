/*
 * Drives the purchase view's status text and command availability through messenger events. Start
 * checks connectivity and free disk space, then requests products; the reply either enables
 * Purchase and Restore or closes the view. UI commands become mg_iapAction broadcasts, while
 * _inProcess blocks overlapping actions. Completion either closes the view or shows the error and
 * re-enables the commands. DoClose latches _isClosing and later broadcasts the close along with
 * whether purchases were refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Analytics;

/// <summary>
/// InAppPurchase UIView Controller.
/// </summary>
[DisallowMultipleComponent]
public class IAPUIViewController : MonoBehaviour
{
	/// <summary>
	/// Gets or sets the text iap message.
	/// </summary>
	/// <value>The text iap message.</value>
	public GameObject textIAPMessage;
	private TextMesh _text;
	/// <summary>
	/// Messages per language are indexed by position: 0 connecting, 1 cannot connect, 2 low disk
	/// space, 3 please wait, 4 purchase canceled, 5 updating purchases. Both arrays must keep this
	/// order.
	/// </summary>
	[NonSerialized]
	private Dictionary<MageAppUILang, string[]> _textMessages = new Dictionary<MageAppUILang, string[]>()
	{
		{ MageAppUILang.ru,
			new string[] {
				"Подключение к Google Play!\r\nПожалуйста, подождите...",
				"Не удается подключиться к Google Play!\r\nУбедитесь, что Ваше сетевое соединение активно,\r\nи повторите попытку",
				"На устройстве недостаточно\r\nсвободного места для загрузки\r\nинформации о IN-APP PURCHASES!",
				"Пожалуйста, подождите...",
				"ПОКУПКА ПРЕРВАНА! ",
				"Обновление покупок..."
			}
		},
		{ MageAppUILang.en,
			new string[] {
				"Connecting to Google Play!\r\nPlease wait...",
				"Cannot connect to Google Play!\r\nPlease check your internet connection\r\nand try again!",
				"THE DEVICE DOES NOT HAVE\r\nENOUGH FREE SPACE FOR DOWNLOADING\r\nIN-APP PURCHASES INFORMATION!",
				"Please wait...",
				"PURCHASES CANCELED! ",
				"Updating purchases..."
			}
		}
	};
	/// <summary>
	/// Chosen in Awake for the current language, falling back to the default UI language.
	/// </summary>
	private string[] _curTextMessages;
	/// <summary>
	/// _didOpen marks a successful product request, _inProcess a request or action awaiting its
	/// reply, _didRefreshing a finished purchase or restore (passed on to the close message), and
	/// _isClosing a close already started.
	/// </summary>
	private bool _didOpen;
	private bool _inProcess;
	private bool _didRefreshing;
	private bool _isClosing;

	#region private
	private void UpdateTextMessage(int textMessageId)
	{
		if (_text != null) {
			_text.text = string.Empty;
			// An index outside the array leaves the text empty instead of throwing.
			if (textMessageId >= 0 && textMessageId < _curTextMessages.Length) {
				_text.text = _curTextMessages[textMessageId];
			}
		}
	}

	private void AutoClose(int textMessageId = 1, float waitTime = 3.0f)
	{
		UpdateTextMessage(textMessageId);
		// Disables every command, Close included, so nothing runs during the wait before DoClose.
		Messenger.Broadcast<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new List<IAPAction>() {
			IAPAction.Purchase,
			IAPAction.PurchaseFull,
			IAPAction.Restore,
			IAPAction.Close
		}, false);
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(waitTime, () => DoClose()));
	}

	private void OnRequestProductComplete(bool didSucceed)
	{
		_inProcess = false;
		_didOpen = didSucceed;
		if (didSucceed) {
			if (_text != null) {
				_text.text = string.Empty;
			}
			Messenger.Broadcast<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new List<IAPAction>() {
				IAPAction.Purchase,
				IAPAction.Restore
			}, true);
		} else {
			// Failed product requests are counted across sessions in PlayerPrefs; only the first
			// failure, count 1, sends an analytics event.
			int count = PlayerPrefs.GetInt("mtk_iap_requestfailed", 0) + 1;
			PlayerPrefs.SetInt("mtk_iap_requestfailed", count);
			PlayerPrefs.Save();
			if (count == 1)
				Analytics.CustomEvent("mtk.iap.RequestFailed", new Dictionary<string, object> {
					{"count_failed", count}
				});
			// On failure, the cannot-connect message stays up for the longer 5.0 wait before
			// closing.
			AutoClose(1, 5.0f);
		}
	}
	
	private void OnActionComplete(IAPAction action, string productId, bool didSucceed, string error)
	{
		switch (action) {
		// A restore closes the view and marks purchases as refreshed whatever didSucceed reports.
		case IAPAction.Restore:
			_inProcess = false;
			_didRefreshing = true;
			if (_text != null) {
				_text.text = string.Empty;
			}
			DoClose();
			break;
		case IAPAction.Purchase:
		case IAPAction.PurchasePick:
			_inProcess = false;
			if (didSucceed) {
				_didRefreshing = true;
				if (_text != null) {
					_text.text = string.Empty;
				}
				int failedPurchaseCount = PlayerPrefs.GetInt("mtk_iap_requestfailed", 0);
				// Sends at most one BuyAfterFailed event per install. It fires only if request
				// failures were counted and the sent flag is still 0; for example, 2 failures
				// followed by a purchase reports count 2 and sets the flag.
				if (failedPurchaseCount > 0 && PlayerPrefs.GetInt("mtk_iap_sendrequestfailed", 0) == 0) {
					PlayerPrefs.SetInt("mtk_iap_sendrequestfailed", 1);
					PlayerPrefs.Save();
					Analytics.CustomEvent("mtk.iap.BuyAfterFailed", new Dictionary<string, object> {
						{"count_failed", failedPurchaseCount}
					});
				}
				DoClose();
			} else {
				// Shows the canceled text with the store error on a new line, then re-enables all
				// commands so the user can retry.
				UpdateTextMessage(4);
				if (_text != null) {
					_text.text += "\r\n" + error;
				}
				Messenger.Broadcast<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new List<IAPAction>() {
					IAPAction.Purchase,
					IAPAction.PurchaseFull,
					IAPAction.Restore,
					IAPAction.Close
				}, true);
				Messenger.Broadcast<string, bool>("mg_iapUIPurchaseComplete", productId, false);
			}
			break;
		default:
			/* DO NOTHING! */
			break;
		}
	}
	
	private void OnUICommand(IAPAction action, string productId)
	{
		// While an action is pending only Close gets through; PurchaseFull falls to the error log.
		if (_inProcess && action!=IAPAction.Close) {
			return;
		}
		switch (action) {
		case IAPAction.Close:
			DoClose();
			break;
		case IAPAction.Restore:
		case IAPAction.Purchase:
		case IAPAction.PurchasePick:
			DoAction(action, productId);
			break;
		default:
			Debug.LogError("IAPUIViewController:OnUICommandAction: not supported command: ".AddTime()+action);
			break;
		}
	}
	
	private void DoClose()
	{
		// Latching _isClosing makes later close requests, and any further DoAction, do nothing.
		if (_isClosing) {
			return;
		} else {
			_isClosing = true;
		}
		UpdateTextMessage(5);
		Messenger.Broadcast<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new List<IAPAction>{
			IAPAction.Purchase,
			IAPAction.PurchaseFull,
			IAPAction.Restore,
			IAPAction.Close
		}, false);
		// The close broadcast is delayed, sent only if something listens, and carries
		// _didRefreshing.
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(5, () => {
			if (Messenger.eventTable.ContainsKey("mg_iapCloseUIView")) {
				Messenger.Broadcast<bool>("mg_iapCloseUIView", _didRefreshing);
			}
		}));
	}

	private void DoAction(IAPAction action, string productId)
	{
		// Actions require a successful product request, no pending action and no close in
		// progress.
		if (!_didOpen || _inProcess || _isClosing) {
			return;
		}
		_inProcess = true;
		UpdateTextMessage(3);
		Messenger.Broadcast<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new List<IAPAction>(){
			IAPAction.Purchase,
			IAPAction.PurchaseFull,
			IAPAction.Restore
		}, false);
		Messenger.Broadcast<IAPAction, string>("mg_iapAction", action, productId);
	}
	#endregion

	#region mono
	private void Awake()
	{
		Messenger.AddListener<bool>("mg_iapReqProductComplete", OnRequestProductComplete);
		Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
		Messenger.AddListener<IAPAction, string>("mg_iapUICommand", OnUICommand);
		if (textIAPMessage == null) {
			// Falls back to looking up TextIAPMessage by name; without a TextMesh, every text
			// update is skipped.
			textIAPMessage = gameObject.FindChild("TextIAPMessage");
		}
		if (textIAPMessage) {
			_text = textIAPMessage.GetComponent<TextMesh>();
		}
		_curTextMessages = _textMessages.SafeGetByDefKey(GlobalSingletonBehaviour<AppState>.instance.currentLang, AppSettings.instance.ui.defaultLang);
	}

	private void Start()
	{
		UpdateTextMessage(0);
		_didRefreshing = false;
		_inProcess = false;
		_isClosing = false;
		// Being offline or short of disk space closes the view with message 1 or 2 before any
		// product request is made.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			AutoClose(1, 3);
			return;
		}
		if (SysUtilsProxy.freeDiskSpace < InAppProducts.instance.minFreeSpace) {
			AutoClose(2, 5);
			return;
		}
		Messenger.Broadcast<List<IAPAction>, bool>("mg_iapUICmdCanExecute", new List<IAPAction>{
			IAPAction.PurchaseFull,
			IAPAction.Close
		}, true);
		// _inProcess stays true until OnRequestProductComplete, so every command but Close is
		// ignored until then.
		_inProcess = true;
		_didOpen = false;
		Messenger.Broadcast("mg_iapReqProduct");
	}

	private void OnDestroy()
	{
		// Each removal is guarded by ContainsKey, so only events still in the table are
		// unsubscribed.
		if (Messenger.eventTable.ContainsKey("mg_iapReqProductComplete")) {
			Messenger.RemoveListener<bool>("mg_iapReqProductComplete", OnRequestProductComplete);
		}
		if (Messenger.eventTable.ContainsKey("mg_iapActionComplete")) {
			Messenger.RemoveListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
		}
		if (Messenger.eventTable.ContainsKey("mg_iapUICommand")) {
			Messenger.RemoveListener<IAPAction, string>("mg_iapUICommand", OnUICommand);
		}
	}
	#endregion
}
