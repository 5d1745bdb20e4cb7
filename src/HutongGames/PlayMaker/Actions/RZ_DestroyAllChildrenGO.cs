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

			int tn = ownerDefaultTarget.transform.childCount;
			if (tn > 0)
			{
				for (int i = tn - 1; i >= 0; --i)
				{
					Object.Destroy(ownerDefaultTarget.transform.GetChild(i).gameObject);	
				}
			}

			Finish();
		}
    }
}
