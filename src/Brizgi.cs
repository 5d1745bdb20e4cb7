/*
 * On a particle collision, this logs the other object's box and sphere colliders and activates the
 * first child if a BoxCollider is present.
 */
using UnityEngine;

public class Brizgi : MonoBehaviour
{
    void OnParticleCollision(GameObject collider) 
    {
        Debug.Log(collider.GetComponent<BoxCollider>());
        Debug.Log(collider.GetComponent<SphereCollider>());
        if(collider.GetComponent<BoxCollider> ())
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
