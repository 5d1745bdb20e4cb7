/*
 * Animates a hover effect on one target object. A progress value t moves toward 1 while the
 * pointer is over the object and toward 0 after it leaves, taking duration seconds for the full
 * range. Each change of t rescales the scale target from its enable-time scale and sets alpha on
 * the alpha target's material. Enter and exit also start optional named animations.
 */
using UnityEngine;

using Beldero.Utils;

public class ButtonSelectReaction : MonoBehaviour
{
  public float duration = 0.15f;
  public string animEnter = "";
  public string animExit = "";
  public float soundVolume = 1f;

  [Space]
  public GameObject scaleObj;
  public AnimationCurve scaleCurve;
  public float scaleAmount;

  [Space]
  public GameObject animObj;

  [Space]
  public GameObject alphaObj;
  public AnimationCurve alphaCurve;
  public float alphaAmount;
  public bool alphaMatShared;
  public string alphaPropName = "_Color";
  public bool alphaPropIsVector = true;

  Renderer alphaRenderer;
  /// <summary>
  /// Direction of t per frame: +1 while hovered, -1 otherwise. It starts at -1 so the effect rests
  /// at t = 0.
  /// </summary>
  float ts = -1;
  
  Vector3 scale0;
  float t;

  void Update()
  {
    // The step is a fraction of the full range. For example, duration 0.15 at 0.03 s per frame
    // gives 0.2, so t covers 0 to 1 in five frames. A duration of zero jumps the whole way in one
    // frame.
    float dt = Mathf.Approximately (duration, 0) ?
      1 : Time.deltaTime /  duration;
    float t1 = Mathf.Clamp01 (t + ts * dt);
    // Once t is clamped at 0 or 1 nothing changes, so the updates are skipped while at rest.
    if (t1 ==t)
    {
      return;
    }
    t = t1;

    UpdateScale ();
    UpdateAlpha ();
  }

  void UpdateScale()
  {
    if (scaleAmount == 0)
    {
      return;
    }

    if (scaleCurve == null || scaleCurve.length == 0)
    {
      // A missing or empty curve is replaced by a linear 0-to-1 curve, which is then kept.
      scaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
    }
    // Scale grows by curve(t) times scaleAmount, e.g. amount 0.2 at t = 1 on a linear curve gives
    // 1.2 times the base scale.
    scaleObj.transform.localScale = scale0 * (1 + scaleCurve.Evaluate (t) * scaleAmount);
  }

  void UpdateAlpha()
  {
    if (!alphaRenderer)
    {
      return;
    }

    if (alphaAmount <= 0)
    {
      return;
    }

    if (alphaCurve == null || alphaCurve.length == 0)
    {
      alphaCurve = AnimationCurve.Linear(0, 0, 1, 1);
    }

    // material returns a per-renderer instance, while sharedMaterial changes every renderer that
    // uses it.
    var mtl = alphaMatShared ? alphaRenderer.sharedMaterial : alphaRenderer.material;
    if (mtl && mtl.HasProperty (alphaPropName))
    {
      var a = alphaCurve.Evaluate (t) * alphaAmount;
      if (alphaPropIsVector)
      {
        Color c = mtl.GetColor (alphaPropName);
        c.a = a;
        mtl.SetColor (alphaPropName, c);
      }
      else
      {
        mtl.SetFloat (alphaPropName, a);
      }
    }
    else
    {
      // Without the property, the renderer is only shown while hovering.
      alphaRenderer.enabled = ts > 0;
    }


  }


  void OnEnable()
  {
    if(!scaleObj) scaleObj = gameObject;
    if (!animObj) animObj = gameObject;

    if (!alphaObj) alphaObj = gameObject;
    // The base scale is recorded on each enable, and every later rescale multiplies from it.
    scale0 = scaleObj.transform.localScale;
    alphaRenderer = alphaObj.GetComponent<Renderer> ();

    UpdateScale ();
    UpdateAlpha ();
  }

  void OnMouseEnterMT()
  {
    ts = +1;
    PlayAnimation (animEnter);
  }

  void OnMouseExitMT()
  {
    ts = -1;
    PlayAnimation (animExit);
  }

  void PlayAnimation(string anim_name)
  {
    if(string.IsNullOrEmpty(anim_name)) return;
    Anim.PlayWithSound(animObj, anim_name, duration, true, WrapMode.ClampForever, soundVolume);
  }
}
