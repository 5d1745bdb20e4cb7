/*
 * Sets off a firecracker prop when it is pressed, or dragged over while button 0 is held. It
 * enables the Animator, sets the PlayMaker float yspd to slowSpeed, removes the collider and plays
 * soundName at volume. Both MT mouse handlers run these same steps; OnMouseEnterMT acts only while
 * the button is held from an earlier frame (the press itself is OnMouseDownMT's, in the same frame).
 */
using UnityEngine;
using Beldero;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class RZ_FirecrackerExploser : MonoBehaviour
{
    public float slowSpeed = 400;
    public string soundName;
    public float volume;

    void OnMouseEnterMT()
    {
        if (InputMT.GetMouseButton(0) && !InputMT.GetMouseButtonDown(0))
        {
            var anim = transform.GetComponent<Animator>();
            if (anim != null)
                anim.enabled = true;
            var flScript = transform.GetComponent<PlayMakerFSM>();
            if (flScript != null)
                flScript.FsmVariables.GetFsmFloat("yspd").Value = slowSpeed;
            Collider collider = transform.GetComponent<Collider>();
            if (collider != null)
            {
                // Destroy takes effect only at the end of the frame, so the collider is disabled
                // first to stop further hits before then. Without a collider the prop gets no more
                // mouse events, so it fires once.
                collider.enabled = false;
                Destroy(collider);
            }

            Beldero.Utils.Audio.PlaySound(soundName, volume);
        }
    }

    void OnMouseDownMT()
    {
        var anim = transform.GetComponent<Animator>();
        if (anim != null)
            anim.enabled = true;
        var flScript = transform.GetComponent<PlayMakerFSM>();
        if (flScript != null)
            flScript.FsmVariables.GetFsmFloat("yspd").Value = slowSpeed;
        Collider collider = transform.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = false;
            Destroy(collider);
        }

        Beldero.Utils.Audio.PlaySound(soundName, volume);
    }
}
