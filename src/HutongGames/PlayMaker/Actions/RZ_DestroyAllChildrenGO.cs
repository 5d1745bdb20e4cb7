/*
 * PlayMaker action that destroys every child of the target object when its state is entered, then
 * finishes at once; the target itself is kept.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Syrador")]
    public class RZ_DestroyAllChildrenGO : FsmStateAction
    {
        public FsmOwnerDefault gameObject;

        public override void OnEnter()
        {
            GameObject ownerDefaultTarget = base.Fsm.GetOwnerDefaultTarget(gameObject);

			int childCount = ownerDefaultTarget.transform.childCount;
			if (childCount > 0)
			{
				// Indices run from last to first, so each GetChild(i) stays valid while children
				// are removed.
				for (int i = childCount - 1; i >= 0; --i)
				{
					Object.Destroy(ownerDefaultTarget.transform.GetChild(i).gameObject);	
				}
			}

			Finish();
		}
    }
}
