/*
 * Strips touch-input and selection-reaction components from this object's hierarchy, and destroys
 * objects named "OnIt", except when SysUtilsProxy.isTV is true. The cleanInAwake flag decides
 * whether this runs in Awake or in Start; only one of the two ever calls it.
 */
using UnityEngine;

public class CleanTVComponents : MonoBehaviour
{
    /// <summary>
    /// Удалить компоненты в AWAKE. иначе метод вернет в START.
    /// </summary>
    public bool cleanInAwake;


    /// <summary>
    /// Очистка компонентов.
    /// </summary>
    protected virtual void CleanComponents ()
    {
        // On TV builds every component is kept.
        if (SysUtilsProxy.isTV)
        {
            return;
        }
        this.gameObject.ForComponentsInChildren<InputMTMenu>( component => { 
            GameObject.Destroy(component); 
        });
        this.gameObject.ForComponentsInChildren<InputMTButton>( component => { 
            GameObject.Destroy(component); 
        });
        this.gameObject.ForComponentsInChildren<ButtonSelectReaction>( component => { 
            GameObject.Destroy(component); 
        });
        this.gameObject.ForComponentsInChildren<ButtonToggleReaction>( component => { 
            GameObject.Destroy(component); 
        });
        // The name must match exactly; destroying the GameObject also removes all its children.
        this.gameObject.ForComponentsInChildren<Transform>( component => { 
            if(component.name == "OnIt") { GameObject.Destroy(component.gameObject); }
        });
    }

    #region Unity
    void Awake ()
    {
        if (this.cleanInAwake) {
            this.CleanComponents ();
        }
    }

    // Use this for initialization
    void Start ()
    {
        if (!this.cleanInAwake) {
            this.CleanComponents ();
        }
    }
    #endregion
}
