/*
 * Closes a parental gate view and reports its outcome to listeners. Subclasses decide pass or fail
 * and call DoAction. RejectParentalGate serves the Escape key and outside callers. Both paths
 * clear the ParentalGateView flag in the shared AppState view mode, raise one outcome, mark the
 * object as destroying and destroy it. Each outcome goes out on three channels: the C# event, a
 * Messenger broadcast and a PlayMaker broadcast.
 */
using System;
using UnityEngine;

public class BaseParentalGateController : MonoBehaviour
{
    public event Action<MonoBehaviour> parentalGateSuccessEvent;
    public event Action<MonoBehaviour> parentalGateRejectEvent;

    protected CloseUIView _closeUIView;
    protected bool _isDestroying = false;

    public bool IsDestroying
    {
        get { return _isDestroying; }
    }
    
    public void DoAction(bool passParentalGate)
    {
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~MageAppUIViewMode.ParentalGateView;
        if (passParentalGate)
        {
            OnParentalGateSuccess(this);
        }
        else
        {
            MgAudioHelper.Click();
            OnParentalGateReject(this);
        }

        // Set before Destroy, which takes effect only at the end of the frame. Gesture handlers
        // and RejectParentalGate that run in between can then see that the gate is closing and do
        // nothing.
        _isDestroying = true;

        Destroy(gameObject);
    }

    public void RejectParentalGate()
    {
        // Returns early so that a second reject in the same frame doesn't raise the events twice.
        if (_isDestroying)
        {
            return;
        }

        GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~MageAppUIViewMode.ParentalGateView;
        OnParentalGateReject(this);

        _isDestroying = true;

        MgAudioHelper.Click();

        Destroy(gameObject);
    }

    protected void OnParentalGateSuccess(MonoBehaviour sender)
    {
        if (parentalGateSuccessEvent != null)
        {
            parentalGateSuccessEvent(sender);
        }

        // The Messenger broadcast is sent only when the table already has an entry for this event
        // name.
        if (Messenger.eventTable.ContainsKey("mg_pgSuccess"))
        {
            Messenger.Broadcast("mg_pgSuccess");
        }

        PlayMakerFSM.BroadcastEvent("MG_PG_SUCCESS");
    }

    protected void OnParentalGateReject(MonoBehaviour sender)
    {
        if (parentalGateRejectEvent != null)
        {
            parentalGateRejectEvent(this);
        }

        if (Messenger.eventTable.ContainsKey("mg_pgReject"))
        {
            Messenger.Broadcast("mg_pgReject");
        }

        PlayMakerFSM.BroadcastEvent("MG_PG_REJECT");
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Input.ResetInputAxes();
            RejectParentalGate();
        }
    }
}
