/*
 * Moves the object in a straight line to destinationPosition at speed units per second while its
 * world scale moves toward destiantionScale, so both arrive together. On arrival it snaps to both
 * targets, broadcasts finishEvent to PlayMaker if set, and removes itself.
 */
using UnityEngine;

public class RM_MoveToBySpeed : MonoBehaviour 
{
  public Vector3 destinationPosition; 
  public float speed;
  public string finishEvent;
  
  public Vector3 destiantionScale;
  
  Vector3 direction;
  Vector3 scaleDirection;
  float scaleSpeed;
  
  Vector3 lastDirection;
  Vector3 newDirection;
  
  Component thisComponent;
  
  void Start()
  {
    direction = (destinationPosition - transform.position) / (destinationPosition - transform.position).magnitude;
    
    scaleDirection = (destiantionScale - transform.lossyScale).normalized;
    // The scale rate is scale distance over travel distance times speed. For example, moving 10
    // units at speed 5 with a scale change of 2 gives 1 per second, so both finish after 2
    // seconds.
    scaleSpeed = (destiantionScale - transform.lossyScale).magnitude / (destinationPosition - transform.position).magnitude * speed;
  }
  
  void Update () 
  {
    // Snaps when this frame's step would reach or pass the target, so the position never
    // overshoots.
    if (Time.deltaTime * speed < Vector3.Distance(destinationPosition, transform.position))
    {
      transform.position += direction * speed * Time.deltaTime; 
      transform.gameObject.SetGlobalScale(transform.lossyScale + scaleDirection * scaleSpeed * Time.deltaTime);
    }
    else
    {
      transform.position = destinationPosition;
      transform.gameObject.SetGlobalScale(destiantionScale);
    
      if (finishEvent.Length > 0)
        PlayMakerFSM.BroadcastEvent(finishEvent);
      
      thisComponent = transform.GetComponent<RM_MoveToBySpeed>();
      DestroyObject(thisComponent);
    }
  }
}
