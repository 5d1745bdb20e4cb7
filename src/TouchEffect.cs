/*
 * Draws a touch sparkle through a camera on this object. While any finger is down it spawns one
 * copy of effectTouch under this object and keeps that copy at the pointer. Once no touch remains,
 * it destroys the copy half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TouchEffect : MonoBehaviour
{
    public GameObject effectTouch;
    private GameObject _touchGO;

    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (_touchGO)
            {
                Vector3 pos = GetComponent<Camera>().ScreenToWorldPoint(Input.GetTouch(0).position);
                // z is fixed at 5, whatever depth ScreenToWorldPoint returns.
                pos = new Vector3(pos.x, pos.y, 5);
                _touchGO.transform.position = pos;
            }
            else
            {
                CreateTouchGO();
            }
            
        }
        
        if (Input.touchCount <= 0)
        {
            if (_touchGO != null)
            {
                StartCoroutine(DestroyTouchGO(_touchGO, 0.5f));
                _touchGO = null;
            }
        }
    }

    private void CreateTouchGO()
    {
        // Matches the main camera's size so world positions line up, and draws ten depth steps
        // above it so the effect overlays the scene.
        GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
        GetComponent<Camera>().depth = Camera.main.depth + 10;

        // Clears the TransparentFX bit from the main camera's culling mask, so objects on that
        // layer are drawn only by other cameras.
        Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("TransparentFX"));

        Vector3 pos = GetComponent<Camera>().ScreenToWorldPoint(Input.GetTouch(0).position);
        pos = new Vector3(pos.x, pos.y, 5);
        effectTouch.transform.position = pos;

        _touchGO = Instantiate(effectTouch);
        _touchGO.transform.parent = gameObject.transform;
        _touchGO.transform.position = pos;
        _touchGO.SetActive(true);
    }
    
    private IEnumerator DestroyTouchGO(GameObject go, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        
        Destroy(go);
    }
}
