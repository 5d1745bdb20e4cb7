/*
 * Switches between an on and an off object, either by activating them or by enabling only their
 * renderers. The state is reapplied on every enable and flipped on each press.
 */
using UnityEngine;

public class ButtonToggleReaction : MonoBehaviour
{
  public bool isOn;
  public GameObject objOn;
  public GameObject objOff;
  public bool toggleRenderer;

  public void SetState(bool state)
  {
    isOn = state;
    // Both objOn and objOff are used in either branch, so both must be assigned. In the renderer
    // branch an object without a Renderer is left as it is.
    if (toggleRenderer)
    {
      EnableRenderer (objOn, isOn);
      EnableRenderer (objOff, !isOn);

    }
    else
    {
      objOn.SetActive (isOn);
      objOff.SetActive (!isOn);
    }
  }

  void EnableRenderer(GameObject obj, bool state)
  {
    Renderer r = obj.GetComponent<Renderer> ();
    if (r)
    {
      r.enabled = state;
    }
  }

  void OnEnable()
  {
    // Reapplying the serialized isOn makes the visible objects match the state after an inspector
    // edit or a re-enable.
    SetState (isOn);
  }

  void OnMouseDownMT()
  {
    
    SetState (!isOn);
  }
}
