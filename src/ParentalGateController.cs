/*
 * Gesture-driven parental gate. A two-finger swipe whose Y coordinate drops by more than a
 * screen-based threshold passes; a tap on the close button or a single-finger tap elsewhere
 * rejects. Awake sets the view-mode flag and the threshold. AsyncInit registers both TouchKit
 * recognizers one frame later. OnDestroy removes them, restores the multitouch setting and
 * re-enables recognizers.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class ParentalGateController : BaseParentalGateController
{
    public Camera workCamera;
    public BoxCollider closeBtnBound;

    private bool _isMoving;
    private float _startPosY;
    private int _magnitudeMoving;

    private TKPanRecognizer _recognizer;
    private TKTapRecognizer _recognizerTap;

    private bool __multiTouchState;

    private void Awake()
    {
        // The threshold is a thirtieth of the screen height, clamped to 16..32. A 600 px screen
        // gives 20; 1080 px gives 36, which is cut to 32; 320 px gives 10, which is raised to 16.
        _magnitudeMoving = Screen.height / 30;

        if (_magnitudeMoving < 16)
        {
            _magnitudeMoving = 16;
        }
        else if (_magnitudeMoving > 32)
        {
            _magnitudeMoving = 32;
        }

        GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= MageAppUIViewMode.ParentalGateView;

        if (workCamera == null)
        {
            workCamera = Camera.main;
        }

        if (closeBtnBound == null)
        {
            closeBtnBound = GetComponent<BoxCollider>();
        }

        StartCoroutine(AsyncInit());
    }

    private System.Collections.IEnumerator AsyncInit()
    {
        // Waits one frame before changing input state and registering recognizers.
        yield return null;

        // Saved so that OnDestroy can put the multitouch setting back.
        __multiTouchState = Input.multiTouchEnabled;
        Input.multiTouchEnabled = true;

        _recognizer = new TKPanRecognizer(0.5f);
        _recognizer.minimumNumberOfTouches = 2;
        // Only the first recognition of a pan records the start Y. Later updates are ignored until
        // completion clears _isMoving.
        _recognizer.gestureRecognizedEvent += r =>
        {
            if (_isMoving)
            {
                return;
            }
            _isMoving = true;
            _startPosY = r.touchLocation().y;
        };
        _recognizer.gestureCompleteEvent += r =>
        {
            if (_isDestroying)
            {
                return;
            }

            if (_isMoving)
            {
                _isMoving = false;
                // Example with threshold 20: start Y 300 and end Y 270 give 30 > 20, so the gate
                // passes. End Y 290 gives 10, and the gesture is just reset.
                if (_startPosY - r.touchLocation().y > _magnitudeMoving)
                {
                    DoAction(true);
                    return;
                }
            }
            _startPosY = 0f;
        };

        _recognizerTap = new TKTapRecognizer(0.7f, 6f);
        _recognizerTap.boundaryFrame = new TKRect(0f, 0f, Screen.width, Screen.height);
        _recognizerTap.gestureRecognizedEvent += r =>
        {
            if (_isDestroying)
            {
                return;
            }

            var touchLocation = r.touchLocation();
            // Casts a ray from the work camera through the tap point and tests it against the
            // bounds of the close button collider.
            if (closeBtnBound.bounds.IntersectRay(workCamera.ScreenPointToRay(new Vector3(touchLocation.x, touchLocation.y))))
            {
                if (r.state == TKGestureRecognizerState.Recognized)
                {
                    DoAction(false);
                }
            }
            else
            {
                // When the touch count isn't exactly one, a tap outside the button is forced to
                // fail, so a two-finger swipe isn't read as a reject.
                if (Input.touchCount != 1)
                {
                    r.state = TKGestureRecognizerState.FailedOrEnded;
                }
                else
                {
                    if (r.state == TKGestureRecognizerState.Recognized)
                    {
                        DoAction(false);
                    }
                }
            }
        };

        // Recognizers are switched off with false before the two gate recognizers are added;
        // OnDestroy passes true afterwards.
        TouchKit.enabledGestureRecognizers(false);
        TouchKit.addGestureRecognizer(_recognizer);
        TouchKit.addGestureRecognizer(_recognizerTap);

        _recognizer.enabled = true;
        _recognizerTap.enabled = true;
    }

    private void OnDestroy()
    {
        // Clears the flag again because the object can be destroyed without going through
        // DoAction.
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~MageAppUIViewMode.ParentalGateView;

        if (_recognizerTap != null)
        {
            TouchKit.removeGestureRecognizer(_recognizerTap);
            _recognizerTap = null;
        }

        if (_recognizer != null)
        {
            TouchKit.removeGestureRecognizer(_recognizer);
            _recognizer = null;
        }

        Input.multiTouchEnabled = __multiTouchState;
        TouchKit.enabledGestureRecognizers(true);

        PlayMakerFSM.BroadcastEvent("MG_PG_CLOSE_UIVIEW");
    }
}
