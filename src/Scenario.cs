/*
 * Holds a tree of scenario entries, each with a string value, a Unity object or both, plus ordered
 * children, and a component that owns the root. Entries are edited in place by index, and the
 * template constructor deep-copies a subtree. ToText flattens the tree depth-first into
 * tab-separated lines: three object columns, one tab per nesting level, then the value, with cells
 * quoted when needed.
 */
using UnityEngine;
using System.Collections.Generic;
using Beldero.Utils;

/// <summary>
/// Recursive entry in the main scenario.
/// </summary>
public class ScenarioEntry {

  public string val_data = "";    //actual value for this entry (encoded as a string)
  public Object obj_data; //actual value for this entry (encoded as a game object)

  public bool show_subentries = false; //show all the children of this entry
  /// <summary>
  /// Stays null until the first Add or Duplicate; subentries_count and the null checks in Remove
  /// and the move methods treat null as empty.
  /// </summary>
  public List<ScenarioEntry> subentries = null; //children of this entry
  public int subentries_count {get{return subentries != null ? subentries.Count : 0;}}


  public ScenarioEntry(string val_data = ""){
    this.val_data = val_data;
  }
  public ScenarioEntry(Object obj_data){
    this.obj_data = obj_data;
  }

  /// <summary>
  /// Rebuilds every child recursively, so editing the copy's lists never changes the template's.
  /// </summary>
  public ScenarioEntry(ScenarioEntry template){
    this.val_data = template.val_data;
    this.obj_data = template.obj_data;
    if (template.subentries != null){
      subentries = new List<ScenarioEntry>();
      for (int i = 0; i < template.subentries.Count; i++){
        subentries.Add(new ScenarioEntry(template.subentries[i]));
      }
    }
  }

  public void Add(string val_data){
    if (subentries == null) subentries = new List<ScenarioEntry>();
    subentries.Add(new ScenarioEntry(val_data));
  }

  public void Add(Object obj_data){
    if (subentries == null) subentries = new List<ScenarioEntry>();
    subentries.Add(new ScenarioEntry(obj_data));
  }

  public void Duplicate(int i){
    if (subentries == null) subentries = new List<ScenarioEntry>();
    ScenarioEntry template = subentries[i];
    // The copy goes right after the original, so index i still names the original.
    subentries.Insert(i + 1, new ScenarioEntry(template));
  }

  public void Remove(int i){
    if (subentries == null) return;
    subentries.RemoveAt(i);
  }

  public void MoveUp(int i){
    if (subentries == null) return;
    // Index 0 is already first; index 1 becomes 0.
    if (i < 1) return;
    ScenarioEntry e = subentries[i];
    subentries.RemoveAt(i);
    subentries.Insert(i - 1, e);
  }

  public void MoveDown(int i){
    if (subentries == null) return;
    // The last index is already at the end, so with 3 entries only 0 and 1 can move down.
    if (i > subentries.Count - 2) return;
    ScenarioEntry e = subentries[i];
    subentries.RemoveAt(i);
    subentries.Insert(i + 1, e);
  }

  /// <summary>
  /// With ignore_level_0 the root's own line is dropped and its children start with no indentation.
  /// </summary>
  public string ToText(bool ignore_level_0 = false){
    List<string> lines = new List<string>();
    ToText(lines, "", ignore_level_0);
    return string.Join(System.Environment.NewLine, lines.ToArray());
  }

  private void ToText(List<string> lines, string indentation, bool ignore_level_0){
    if (!ignore_level_0){
      // A root "a" with no object and one child "b" gives "\t\t\ta" then "\t\t\t\tb": empty object
      // columns, the separator tab, the level tabs, then the value.
      lines.Add(ObjDataToText() + "\t" + indentation + TableProcssorEscape(val_data));
      indentation += "\t";
    }
    for (int i = 0; i < subentries_count; i++){
      subentries[i].ToText(lines, indentation, false);
    }
  }

  private string ObjDataToText(){
    // Two tabs keep the three-column shape, with every column empty.
    if (obj_data == null) return "\t\t";
    string objType = obj_data.GetType().Name;
    string objHash = "";
    string objName = obj_data.name;
    string objPath = "";

    GameObject gObj = obj_data as GameObject;
    // Only game objects get a hierarchy path and a "#" hash suffix; other objects show just type
    // and name.
    if (gObj != null){
      objPath = Beldero.Utils.FileUtils.StripFilename(gObj.transform.HierarchyPath());
      objHash = "#" + obj_data.GetHashCode();
    }

    if (string.IsNullOrEmpty(objPath) && objPath == null) objPath = "";

    string cA = TableProcssorEscape(objType + objHash); //column 1
    string cB = TableProcssorEscape(objPath); //column 2
    string cC = TableProcssorEscape(objName); //column 3

    return cA + "\t" + cB + "\t" + cC;
  }

  private string TableProcssorEscape(string text){
    if (text.Contains("\"") || text.Contains("\r") || text.Contains("\n") || text.Contains("\t")){
      // Quotes are doubled and the cell wrapped, so tabs or newlines inside it don't split columns
      // or lines.
      text = '"' + text.Replace("\"", "\"\"") + '"';
    }
    return text;
  }
}

public class Scenario : MonoBehaviour {
  /// <summary>
  /// Unity's serializer skips this field, so the tree is not saved with the component.
  /// </summary>
  [System.NonSerialized]
  public ScenarioEntry root_entry;
  public bool compact_view;    //here's a little trick, if the first subentry is root, it becomes the new root entry
  public bool advanced_view;   //display all fields
  public bool multiline;       //enter can be pressed in the text fields
}
