/*
 * On entry, unparents and destroys a GameObject, optionally detaching its children so they outlive
 * it, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Velverel")]
	[Tooltip("Destroys a Game Object in 1 frame")]
	public class RZ_FastDestroyObject : FsmStateAction
	{
		[Tooltip("The GameObject to destroy.")]
		[RequiredField]
		public FsmGameObject gameObject;
		
		[Tooltip("Detach children before destroying the Game Object.")]
		public FsmBool detachChildren;
		
		public override void Reset()
		{
			gameObject = null;
		}
		
		public override void OnEnter()
		{
			var go = gameObject.Value;
			if (go != null)
			{
				// Clearing the parent first removes the object from its parent's child list at
				// once, since Destroy only takes effect at the end of the frame.
				go.transform.parent = null;
				Object.Destroy(go);
				
				// Because the destroy is deferred, the transform is still usable here for
				// detaching the children.
				if (detachChildren.Value)
				{
					go.transform.DetachChildren();
				}
			}
			
			Finish();
		}
	}
}
