/*
 * PlayMaker action that destroys each listed GameObject, at once or after a delay, optionally
 * detaching its children first from the hierarchy, and can also destroy the FSM's owner; it
 * finishes in the frame it is entered.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Syrador")]
	[Tooltip("Destroys a Game Object.")]
	public class RZ_DestroyObject : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject to destroy.")]
	    public FsmGameObject[] gameObject;
		
		[Tooltip("Optional delay before destroying the Game Object.")]
		[HasFloatSlider(0,5)]
		public FsmFloat delay;
		
		[Tooltip("Detach children before destroying the Game Object.")]
		public FsmBool detachChildren;

		public FsmBool DestroySelf;

		public override void Reset()
		{
			gameObject = null;
			delay = 0f;
		}
		
		public override void OnEnter()
		{	
			foreach (var anObject in gameObject)
			{
				if (anObject.Value != null)
				{
					// A zero or negative delay takes the overload without a delay.
					if (delay.Value <= 0)
					{
						Object.Destroy(anObject.Value);
					}
					else
					{
						Object.Destroy(anObject.Value,delay.Value);
					}
					
					// Detaching after the destroy call still works because Unity defers
					// destruction, so the children survive their former parent.
					if (detachChildren.Value)
					{
						anObject.Value.transform.DetachChildren();
					}
				}
			}

			if (DestroySelf.Value)
			{
				Object.Destroy(this.Owner);
			}

	    	Finish();
		}   
	}
}
