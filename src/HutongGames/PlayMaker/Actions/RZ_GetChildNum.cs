/*
 * Picks a child of the target by index, wrapping the index with modulo, and stores it. A target
 * with no children yields null and either sends NoChildren or finishes. With WaitAnyFrames set,
 * the lookup runs again on the fifth update and the action finishes then, so the stored child
 * reflects the hierarchy a few frames later.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Velverel")]
	[Tooltip("Gets a child GameObject by index from the Owner of this State.\nUseful for things like spawning a random child, or cycling through them...")]
	public class RZ_GetChildNum : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject to search.")]
		public FsmOwnerDefault gameObject;
		
		[RequiredField]
		[Tooltip("The index of the child to find.")]
		public FsmInt childIndex;

		public FsmEvent NoChildren;
		
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("Store the child in a GameObject variable.")]
		public FsmGameObject store;
		
		public FsmBool WaitAnyFrames;



		public override void Reset()
		{
			gameObject = null;
			childIndex = 0;
			store = null;
		}

		public override void OnEnter()
		{
			waitedFrames = 0;
			store.Value = DoGetChildNum(Fsm.GetOwnerDefaultTarget(gameObject));
			if(!WaitAnyFrames.Value)
				Finish();
		}
		
		GameObject DoGetChildNum(GameObject go)
		{
			if(go == null)
			{
				return null;
			}
			
			if(go.transform.childCount != 0)
			{
				 if(go != null)
				{
					// The modulo keeps the index in range: index 7 with 3 children picks child 1.
					return go.transform.GetChild(childIndex.Value % go.transform.childCount).gameObject;
				}
				
			}
			else if(!FsmEvent.IsNullOrEmpty(NoChildren))
			{
				Fsm.Event(NoChildren);
				return null;
			}
			else
			{
				Finish();
				return null;
			}
			return null;
		}
		
		/// <summary>
		/// Counts updates since entry; OnEnter resets it, so each entry waits the full five frames.
		/// </summary>
		int waitedFrames;
		
		public override void OnUpdate()
		{
			if(WaitAnyFrames.Value)
			{
				waitedFrames += 1;
				if(waitedFrames == 5)
				{
				store.Value = DoGetChildNum(Fsm.GetOwnerDefaultTarget(gameObject));
				Finish();
				}
			}
		}


		
	}
}
