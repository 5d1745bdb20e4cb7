/*
 * Deactivates and destroys this object in Awake unless the app's active type equals appType.
 */
using UnityEngine;
using Mage;

public class JustToAppType : MonoBehaviour {

    [TooltipAttribute("Ассет будет отображен только в том случае если приложение имеет тот же тип")]
    public MageAppType appType = MageAppType.free;

    void Awake()
    {
       if (AppSettings.instance.appInfo.activeAppType!=appType) {
          gameObject.SetActive(false);
          Destroy(gameObject);
        }
    }
}
