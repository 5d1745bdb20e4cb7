using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Beldero.Utils;

public class GameObjectGroup : MonoBehaviour {

  public bool FilterChildren; //instead of filtering child*ren*, filter all the hierarchy downwards
  public string FilterName = ""; //reference name to filter
  public string FilterTag = ""; //reference tag to filter
  public LayerMask FilterLayers = -1; //reference layers to filter

  //if true, the result of the filter is inverted
  public bool FilterInverse;

  //if true the FilterName is used as a regex
  public bool FilterRegex;

  //if true the FilterName is matched against the hierarchy path instead of the name
  public bool FilterPath;

  public bool CanPass(GameObject gObj){
    if ((FilterLayers.value & (1 << gObj.layer)) == 0) return FilterInverse;

    if (!string.IsNullOrEmpty(FilterTag)){
      if (gObj.tag != FilterTag) return FilterInverse;
    }

    if (!string.IsNullOrEmpty(FilterName)){
      string name = FilterPath ? gObj.transform.HierarchyPath() : gObj.name;

      if (FilterRegex){
        //use regex
        if (!Regex.IsMatch(name, FilterName)) return FilterInverse;
      } else if (FilterPath){
        //the path must contain the pattern
        if (!name.Contains(FilterName)) return FilterInverse;
      } else {
        //use name
        if (name != FilterName) return FilterInverse;
      }
    }
    return !FilterInverse;
  }

  public void WalkFiltered(System.Action<Transform> action, Transform tfm = null){
    if (tfm == null) tfm = transform;
    int cc = tfm.childCount;
    for (int i = 0; i < cc; i++){
      Transform child = tfm.GetChild(i);
      if (CanPass(child.gameObject)){
        action(child);
      }
      if (FilterChildren){
        WalkFiltered(action, child);
      }
    }
  }

  public IEnumerable<Transform> FilteredChildren(Transform tfm = null){
    if (tfm == null) tfm = transform;
    int cc = tfm.childCount;
    for (int i = 0; i < cc; i++){
      Transform child = tfm.GetChild(i);
      if (CanPass(child.gameObject)){
        yield return child;
      }
      if (FilterChildren){
        foreach (Transform t in FilteredChildren(child)){
          yield return t;
        }
      }
    }
  }
}
