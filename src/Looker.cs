using UnityEngine;
using Beldero.Utils;

/// <summary>
/// Object that looks at a given object, position or mouse.
/// </summary>
public class Looker : MonoBehaviour {
  public AnimationCurve offsetDependency; //linear curve that describes the movement of this components
  public float reactionRange = 100;   //distance from the center to start moving (in pixels)
  public Vector2 initialOffset = Vector2.zero; //origin of reactive movement (relative to the control center)

  //axis encoding the orientation of the control center.
  //These are supposed to be normalized, but nothing bad happens it they're not.
  public Vector2 axisX = Vector2.right;
  public Vector2 axisY = Vector2.up;

  public float lookLag = 5; //smoothing factor applied to the movement towards the target

  public enum LookModes{
    Mouse,
    Object,
    MouseAndObject
  }

  public LookModes lookMode;  //reaction mode

  public bool UseMouseEmulator = true; //should this object consider MouseEmulator instead of the regular mouse position?
  private MouseEmulator mouse_emulator; //cached reference to the mouse emulator
  public float residualTime = 2;   //stop looking at the object this amount of time after no more events

  public Transform lookObject;  //reference to the object looked at
  public Vector3 lookPosition = Vector3.zero;


  //these are shortcut that respond to lookMode
  private bool considerMouse  {get{return !(lookMode == LookModes.Object);}}
  private bool considerObject {get{return      lookMode != LookModes.Mouse;}}

  //cached values
  private float last_observation_time = -1;

  private Vector3 last_target_pos;

  private Vector3 starting_pos;
  private Vector3 zero_pos;

  //translations between the main and local coordinate systems
  private Matrix4x4 axes_matrix;
  private Matrix4x4 axes_matrix_inv;

  private Vector3 prev_p;

  //Called first
  void Start (){
    starting_pos = transform.localPosition;
    zero_pos = starting_pos + new Vector3(initialOffset.x, initialOffset.y, 0);
    last_target_pos = starting_pos;
    prev_p = starting_pos;
    EnsureOffsetDependency();
    CalcMatrices();
  }

  /// <summary>
  /// default curve-setter with checks
  /// </summary>
  void EnsureOffsetDependency(){
    if (offsetDependency == null || offsetDependency.length == 0){
      offsetDependency = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));
    }
  }

  //transformation methods that handle null transforms

  private static Vector3 TransformPoint(Transform tfm, Vector3 v){
    if (tfm == null) return v;
    return tfm.localToWorldMatrix.MultiplyPoint3x4(v);
  }
  private static Vector3 TransformDirection(Transform tfm, Vector3 v){
    if (tfm == null) return v;
    return tfm.localToWorldMatrix.MultiplyVector(v);
  }
  private static Vector3 InverseTransformPoint(Transform tfm, Vector3 v){
    if (tfm == null) return v;
    return tfm.worldToLocalMatrix.MultiplyPoint3x4(v);
  }
  private static Vector3 InverseTransformDirection(Transform tfm, Vector3 v){
    if (tfm == null) return v;
    return tfm.worldToLocalMatrix.MultiplyVector(v);
  }

  /// <summary>
  /// Calculates the location we should look at.
  /// This method has an 'extended memory' where it can keep the last target position using the residualTime.
  /// </summary>
  /// <returns>The target position</returns>
  Vector3 CurrentTargetPos(){
    bool mouseDown = false;
    bool objValid = false;
    Vector3 trgPos = Vector3.zero;
    Vector3 objPos = Vector3.zero;
    Vector3 constPos = Vector3.zero;
    ShouldReturnToStartingPos = false;

    //check for objects
    if (considerObject){
      objValid = lookObject != null;
      objPos = TransformPoint(lookObject, lookPosition);
    }

    if (considerMouse){
      if (UseMouseEmulator){
        if (mouse_emulator == null){
          mouse_emulator = MonoBehaviourSingleton<MouseEmulator>.Instance;
        }
        mouseDown = mouse_emulator.GetButton(0);
        trgPos = mouse_emulator.transform.position;
      } else {
        mouseDown = Input.GetMouseButton(0);
        trgPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      }
    }

    if (mouseDown){
      constPos = InverseTransformPoint(transform.parent, trgPos);
      last_observation_time = Time.time;
    } else if (objValid) {
      constPos = InverseTransformPoint(transform.parent, objPos);
      last_observation_time = Time.time;
    } else {
      if ((Time.time > last_observation_time + residualTime) || last_observation_time < 0){
        constPos = starting_pos;
        ShouldReturnToStartingPos = true;
      } else {
        //use last value
        constPos = last_target_pos;
      }
    }

    last_target_pos = constPos;
    return constPos;
  }

  bool ShouldReturnToStartingPos;
  void Update(){
    if (Application.isEditor) CalcMatrices();

    Transform tfm = transform;
    Transform par = tfm.parent;

    Vector3 trgPos = CurrentTargetPos() - zero_pos;
    trgPos.z = 0;

    //in this space, find the projection

    if (!ShouldReturnToStartingPos){
      Vector3 relPos = TransformDirection(par, trgPos);

      //0 is close to zero vector, 1 is at the minimum reaction range
      float p = Mathf.Clamp01(relPos.magnitude / reactionRange);
      float e = offsetDependency.Evaluate(p);

      trgPos = axes_matrix_inv.MultiplyVector(trgPos.normalized * p);
      trgPos = axes_matrix.MultiplyVector(trgPos.normalized * e);
    }

    Vector3 v = zero_pos + trgPos;

    v = ((prev_p * lookLag) + v) / (1 + lookLag);
    prev_p = v;
    tfm.localPosition = v;
  }

  void CalcMatrices(){
    axes_matrix = Matrix4x4.identity;
    axes_matrix.SetColumn(0, new Vector4(axisX.x, axisX.y, 0, 0));
    axes_matrix.SetColumn(1, new Vector4(axisY.x, axisY.y, 0, 0));
    axes_matrix_inv = axes_matrix.inverse;
  }
}
