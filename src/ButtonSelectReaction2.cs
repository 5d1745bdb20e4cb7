/*
 * Applies the same hover effect as the single-object version to lists of objects. One progress
 * value t drives every scale, alpha and animation target. OnEnable fills any empty list with the
 * object itself and records per-object base scales and renderers in arrays that line up index for
 * index with the lists. The lists therefore must keep the same length and order after enabling.
 */
using UnityEngine;
using System.Collections.Generic;

using Beldero.Utils;

public class ButtonSelectReaction2 : MonoBehaviour
{
  public float duration = 0.15f;
  public string animEnter = "";
  public string animExit = "";
  public float soundVolume = 1f;

  [Space]
  public List<GameObject> scaleObjects;
  public AnimationCurve scaleCurve;
  public float scaleAmount;
  /// <summary>
  /// Base scales recorded in OnEnable; index i belongs to scaleObjects[i].
  /// </summary>
  Vector3[] scaleValues;

  [Space]
  public List<GameObject> animObjects;

  [Space]
  public List<GameObject> alphaObjects;
  public AnimationCurve alphaCurve;
  public float alphaAmount;
  public bool alphaMatShared;
  public string alphaPropName = "_Color";
  public bool alphaPropIsVector = true;

  /// <summary>
  /// Renderers recorded in OnEnable; index i belongs to alphaObjects[i], and an entry is null when
  /// that object has no Renderer.
  /// </summary>
  Renderer[] alphaRenderers;
  float ts = -1;
  
  
  float t;

  void Update()
  {
    float dt = Mathf.Approximately (duration, 0) ?
      1 : Time.deltaTime /  duration;
    // t moves by the same duration-based step as in the single-object version and stops at 0 or 1.
    float t1 = Mathf.Clamp01 (t + ts * dt);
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
      scaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
    }
    // One factor is applied to every object's own base scale, so their relative sizes are kept.
    float scale = 1 + scaleCurve.Evaluate (t) * scaleAmount;
    for (int i = 0; i < scaleObjects.Count; i++)
    {
      scaleObjects [i].transform.localScale = scaleValues [i] * scale;
    }

  }

  void UpdateAlpha()
  {
    if (alphaAmount <= 0)
    {
      return;
    }

    if (alphaCurve == null || alphaCurve.length == 0)
    {
      alphaCurve = AnimationCurve.Linear(0, 0, 1, 1);
    }

    // Alpha is computed once and shared by all targets.
    var a = alphaCurve.Evaluate (t) * alphaAmount;
    for (int i = 0; i < alphaObjects.Count; i++)
    {
      Renderer renderer = alphaRenderers [i];
      if (renderer)
      {
        var mtl = alphaMatShared ? renderer.sharedMaterial : renderer.material;
        if (mtl && mtl.HasProperty (alphaPropName))
        {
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
          // A target whose material lacks the property is instead shown only while hovering.
          renderer.enabled = ts > 0;
        }
      }
    }

  }


  /// <summary>
  /// objs is passed by ref so a null field can be replaced with a new list. An empty list gets the
  /// object itself, so each list ends up with at least one entry.
  /// </summary>
  void CheckObjectList(ref List<GameObject> objs)
  {
    if(objs == null)
    {
      objs = new List<GameObject>();
    }
    if(objs.Count == 0)
    {
      objs.Add(gameObject);
    }
  }
  void OnEnable()
  {
    CheckObjectList (ref scaleObjects);
    CheckObjectList (ref animObjects);
    CheckObjectList (ref alphaObjects);

    // These arrays are sized from the lists as they are now, which is why the lists must not
    // change length later.
    scaleValues = new Vector3[scaleObjects.Count];
    for (int i = 0; i < scaleObjects.Count; i++)
    {
      scaleValues [i] = scaleObjects [i].transform.localScale;
    }

    alphaRenderers = new Renderer[alphaObjects.Count];
    for (int i = 0; i < alphaObjects.Count; i++)
    {
      alphaRenderers [i] = alphaObjects [i].GetComponent<Renderer>();
    }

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

    for (int i = 0; i < animObjects.Count; i++)
    {
      // Each animation target gets the same animation name, duration and volume.
      Anim.PlayWithSound(animObjects [i], anim_name, duration, true, WrapMode.ClampForever, soundVolume);
    }
  }
}
