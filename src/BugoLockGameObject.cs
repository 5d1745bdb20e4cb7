/*
 * Keeps a lock object visible only while the account is not premium. Start checks the state once,
 * then BugoHelper.AuthEvent updates it.
 */
using BugoSDK;
using UnityEngine;

public class BugoLockGameObject : MonoBehaviour
{
    public GameObject lockGameObject;
    public bool alwaysUnlock = false;
    // Use this for initialization
    void Start()
    {
        if (null != lockGameObject)
        { 
            BugoHelper.AuthEvent += DealLock;
            DealLock(BugoHelper.IsPremiumAccount);
        }
    }

    private void DealLock(bool IsPremiumAccount)
    {
        if (null != lockGameObject)
        {
            // alwaysUnlock overrides the premium state, so the lock stays hidden even for a free
            // account.
            if (alwaysUnlock)
            {
                lockGameObject.SetActive(false);
                return;
            }
            else if (IsPremiumAccount)
            {
                lockGameObject.SetActive(false);
            }
            else
            {
                lockGameObject.SetActive(true);
            }
        }
    }

    private void OnDestroy()
    {
        BugoHelper.AuthEvent -= DealLock;
    }
}
