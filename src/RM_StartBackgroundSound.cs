/*
 * When the component starts, it plays the AudioSource on the same GameObject.
 */
using UnityEngine;

public class RM_StartBackgroundSound : MonoBehaviour
{
    private void Start()
    {
        transform.GetComponent<AudioSource>().Play();
    }
}
