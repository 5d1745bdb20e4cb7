/*
 * Shows a lock button while the account is not premium and hides it once premium; tapping it calls
 * BugoHelper.Auth. Start subscribes to the static BugoHelper.AuthEvent and sets the initial
 * visibility. OnDestroy unsubscribes, so the event stops calling into a destroyed component.
 */
using BugoSDK;
using UnityEngine;
using UnityEngine.UI;

public class BugoLockButton : MonoBehaviour
{
    public Button lockButton;
	// Use this for initialization
	void Start ()
    {
        if (null != lockButton)
        { 
            // The subscription is made only when lockButton is assigned, but OnDestroy always
            // unsubscribes; removing a handler that was never added has no effect.
            BugoHelper.AuthEvent += DealLock;

            lockButton.onClick.AddListener(()=> {
                LockOnClick( );
            });
            if (BugoHelper.IsPremiumAccount)
            {
                lockButton.gameObject.SetActive(false);
            }
            else
            {
                lockButton.gameObject.SetActive(true);
            } 
        }
	}

    private void LockOnClick( )
    {
        BugoHelper.Auth();
    }

    /// <summary>
    /// 鎖按鈕，付費回調
    /// </summary>
    /// <param name="IsPremiumAccount"></param>
    private void DealLock(bool IsPremiumAccount)
    { 
        if (null != lockButton)
        { 
            if (IsPremiumAccount)
            {
                lockButton.gameObject.SetActive(false);
            }
            else
            {
                lockButton.gameObject.SetActive(true); 
            } 
        }
    }

    void OnDestroy()
    {
        BugoHelper.AuthEvent -= DealLock;
    }
}
