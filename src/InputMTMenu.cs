using UnityEngine;

/// <summary>
/// GUI component with keyboard navigation that triggers InputMTButtons.
/// </summary>
public class InputMTMenu : MonoBehaviour {

  [Range(0, 90)]
  public float AngleLimit = 45;    //angular range that the input can be displaced from cardinal axes to trigger a menu movement

  public int Priority = 0;        //when the user doesn't specify the sort, this is used to choose which menus come first

  public bool LoopX;              //should the selection circle around horizontally?
  public bool LoopY;              //should the selection circle around vertically?

  public GameObject FistItem;    //item to select on start/reset

  public bool FirstImplicit;      //if set to true, the first movement of the cursor selects the first item
                                  //otherwise it just moves from the first item.
  /// <summary>
  /// When to reset the selection back to the first item.
  /// </summary>
  public enum ResetSelectionMode{
    Never,      //there's no need for a reset
    AtStart,    //on first activation
    Always      //on every activation
  }
  public ResetSelectionMode ResetSelection;

  public float RepeatDelay = 0.35f; //time in seconds to wait before repeating input
  public float RepeatTime = 0.15f;  //period to repeat input

  public GameObject Selected;     //currently selected component
  public string ButtonName = "Submit"; //input button name that triggers the currently selected item

  public bool EmulateMouse;       //make menu emulate the mouse. Useful when submitting button events in a loop in the triggered function.

  public Transform[] ExtraHierarchies;  //treat hierarchies rooted at these objects as if they're children of this component.

  private bool was_activated = false;

  private void OnEnable(){
    InputMT.AddMenu(this);
  }

  private void OnDisable(){
    InputMT.RemoveMenu(this);
  }

  public void OnActivation(){
    if (ResetSelection == ResetSelectionMode.AtStart){
      if (!was_activated){
        Selected = FistItem;
      }
    } else if (ResetSelection == ResetSelectionMode.Always){
      Selected = FistItem;
    }
    was_activated = true;
  }

  //enumerate the child buttons and process them with the specified function
  public void Process(System.Action<InputMTButton> button_processor){
    Process(transform, button_processor);
    if (ExtraHierarchies == null) return;
    for (int i = 0; i < ExtraHierarchies.Length; i++){
      Process(ExtraHierarchies[i], button_processor);
    }
  }
  private void Process(Transform tfm, System.Action<InputMTButton> button_processor){
    if (!tfm.gameObject.activeInHierarchy) return; //do not process inactive transforms
    InputMTButton mbc = tfm.GetComponent<InputMTButton>();
    if (mbc && mbc.enabled){
      button_processor.Invoke(mbc);
    }
    //if there's a menu component as a child of this one, that child manages its own hierarchy.
    if (tfm != transform){
      InputMTMenu mc = tfm.GetComponent<InputMTMenu>();
      if (mc && mc.enabled) return;
    }
    foreach (Transform child in tfm){
      Process(child, button_processor);
    }
  }
}
