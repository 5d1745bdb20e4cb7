/*
 * Sets its own GameObject active when Start runs.
 */
using UnityEngine;

public class checkPlatformNewApp : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(true);
    }
}
