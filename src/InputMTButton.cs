using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GUI component that can be selected with an InputMTMenu component.
/// </summary>
public class InputMTButton : MonoBehaviour {
  public string ButtonName;              //input button triggered by this component.
  public bool ReactToSelection = false;   //reacts to selection with the InputMTMenu input map
  public bool ReactToDefault   = true;    //reacts to presses with the default Unity input map
  public bool Selectable = true;          //can this component be selected
  public Camera OwnerCamera;             //reference to the camera that renders this button

  public GameObject BoundsObject;        //object used to measure bounds from
  [HideInInspector]
  public Bounds bounds;             //region of the screen covered by this component
  public bool bounds_initialized {get; private set;}

  //graph of connections, used to override the default navigation over a grid of buttons.
  //It's a bit subtle, probably best to leave them empty when in doubt.
  //if any of these list is filled with data, the cursor can only move from this component to the components listed in there.
  //Supported modes:
  //  goX = true, goY = true
  //    a connection in any of those lists creates a connection
  //  goX = true, goY = false
  //    only horizontal connections are considered
  //  goX = false, goY = true
  //    only vertical connections are considered
  //  goX = false, goY = false
  //    no connections are considered

  public List<GameObject> HorizontalConnections; //allowed objects to send cursor from this component when pressing LEFT/RIGHT
  public List<GameObject> VerticalConnections;   //allowed objects to send cursor from this component when pressing UP/DOWN

  //transition targets

  public GameObject TransitionLeft;
  public GameObject TransitionRight;
  public GameObject TransitionUp;
  public GameObject TransitionDown;

  /// <summary>
  /// Calculate the bounds of this component. Should be called whenever moving this object around.
  /// </summary>
  /// <returns><c>true</c>, if bounds were initialized correctly, <c>false</c> otherwise.</returns>
  public bool CalcBounds(){
    bounds = ProjectBounds(new Bounds(transform.position, Vector3.zero), OwnerCamera);
    bool init = false;
    CalcBounds((BoundsObject ? BoundsObject.transform : transform), ref bounds, ref init, OwnerCamera);
    bounds_initialized = init;
    return bounds_initialized;
  }

  public static Bounds CalcBounds(GameObject obj){
    if (!obj) return new Bounds();
    Transform tfm = obj.transform;
    Bounds bounds = ProjectBounds(new Bounds(tfm.position, Vector3.zero));
    bool init = false;
    CalcBounds(tfm, ref bounds, ref init);
    return bounds;
  }
  private static void CalcBounds(Transform tfm, ref Bounds bounds, ref bool init, Camera cam = null){
    if (!tfm.gameObject.activeSelf) return;
    Renderer rend = tfm.GetComponent<Renderer>();
    if (rend && rend.enabled){
      UpdateBounds(ref bounds, ref init, ProjectBounds(rend.bounds, cam));
    }
    foreach (Transform child in tfm){
      CalcBounds(child, ref bounds, ref init, cam);
    }
  }
  private static Bounds ProjectBounds(Bounds bounds, Camera cam = null){
    if (!cam) cam = Camera.main;
    if (!cam) return bounds;
    Vector3 c = bounds.center;
    Vector3 e = bounds.extents;
    bool init = false;
    for (int x = -1; x <= 1; x += 2)
    for (int y = -1; y <= 1; y += 2)
    for (int z = -1; z <= 1; z += 2){
      Vector3 p = new Vector3(c.x + e.x*x, c.y + e.y*y, c.z + e.z*z);
      p = cam.WorldToScreenPoint(p);
      if (!init){
        bounds = new Bounds(p, Vector3.zero);
        init = true;
      } else {
        bounds.Encapsulate(p);
      }
    }
    return bounds;
  }
  private static void UpdateBounds(ref Bounds bounds, ref bool init, Bounds sub_bounds){
    if (!init){
      bounds = sub_bounds;
      init = true;
      return;
    }
    bounds.Encapsulate(sub_bounds);
  }
  public void UpdateBounds(ref Bounds bounds, ref bool init){
    if (CalcBounds()){
      UpdateBounds(ref bounds, ref init, this.bounds);
    }
  }
  /// <summary>
  /// Checks if this component is allowed to move focus to another.
  /// </summary>
  /// <returns><c>true</c>, if other is allowed, <c>false</c> otherwise.</returns>
  /// <param name="other">Other.</param>
  /// <param name="goX">If set to <c>true</c> considers horizontal connections.</param>
  /// <param name="goY">If set to <c>true</c> considers vertical connections.</param>
  public bool CanConnect(GameObject other, bool goX, bool goY){
    if (!other) return true;
    bool a = goX && CanConnect(other, HorizontalConnections);
    bool b = goY && CanConnect(other, VerticalConnections);
    return a || b;
  }
  private bool CanConnect(GameObject other, List<GameObject> connections){
    if (connections == null || connections.Count == 0)
      return true;
    return connections.Contains(other);
  }

  /// <summary>
  /// Gets the transition, assumes (moveX, moveY) is either (0, 0) or (+1, 0) or (-1, 0) or (0, +1) or (0, -1)
  /// </summary>
  /// <returns>The transition.</returns>
  public GameObject GetTransition(int moveX, int moveY){
    if (moveX < 0) {return TransitionLeft ;}
    if (moveX > 0) {return TransitionRight;}
    if (moveY < 0) {return TransitionDown ;}
    if (moveY > 0) {return TransitionUp   ;}
    return null;
  }

  /// <summary>
  /// Returns the first parent that's also an InputMTMenu.
  /// </summary>
  /// <value>The menu.</value>
  public InputMTMenu Menu{
    get{
      Transform trans = transform;
      while (trans){
        InputMTMenu mc = trans.GetComponent<InputMTMenu>();
        if (mc) return mc;
        trans = trans.parent;
      }
      return null;
    }
  }
}
