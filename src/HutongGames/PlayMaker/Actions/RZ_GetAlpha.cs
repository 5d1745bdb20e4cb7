/*
 * Stores the alpha of the owner-default target's MeshRenderer material color into alpha. Without a
 * MeshRenderer or a _Color property, the variable keeps its previous value.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public class RZ_GetAlpha : FsmStateAction
	{
		
		public FsmOwnerDefault owner;
		
		
		public FsmFloat alpha;
		
		

		public override void OnEnter()
		{
			GameObject tempGO = Fsm.GetOwnerDefaultTarget(owner);
			Renderer tempRend;
			tempRend = tempGO.transform.GetComponent<MeshRenderer>();
			
			if(tempRend != null)
			{
				if(tempRend.material.HasProperty("_Color"))
				{
					alpha.Value = tempRend.material.color.a;
				}
			}
			
			
			Finish();
		}
		
	}
}
