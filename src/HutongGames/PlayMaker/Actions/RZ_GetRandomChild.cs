/*
 * Stores a random child of the target in storeResult and finishes. With noRepeat set it avoids
 * children already picked. The picked indexes are kept across entries of this action and cleared
 * once every child has been used.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	public class RZ_GetRandomChild : FsmStateAction
	{
        
		public FsmOwnerDefault gameObject;
        
		public FsmBool noRepeat;
        
		public FsmGameObject storeResult;
        
		/// <summary>
		/// Lives as long as the action instance, so the no-repeat history spans repeated visits to
		/// the state.
		/// </summary>
		List<int> pickedIndexes = new List<int>();
		GameObject tempGO;
		
		int index;
		
		public override void OnEnter()
		{
			DoGetRandomChild();
            
			Finish();
		}
		
		void DoGetRandomChild()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            
			if (go == null)
			{
				return;
			}
            
			if (go.transform.childCount == 0)
			{
				return;
			}
			if(noRepeat.Value)
			{
				// Clearing once the history covers every child lets the loop below always find an
				// unused index. Example: with 3 children and indexes 0 and 2 taken, it redraws
				// until it gets 1, and the next entry starts afresh.
				if(pickedIndexes.Count >= go.transform.childCount)
					pickedIndexes.Clear();
				do
				{
					index = UnityEngine.Random.Range(0, go.transform.childCount);
					tempGO = go.transform.GetChild(index).gameObject;
				} while(pickedIndexes.Contains(index));
				
				storeResult.Value = tempGO; 
			}
			else
			{
				tempGO = storeResult.Value = go.transform.GetChild(UnityEngine.Random.Range(0, go.transform.childCount)).gameObject;
			}
			
			
			pickedIndexes.Add(index);
		}
	}
}
