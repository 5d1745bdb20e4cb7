/*
 * Copies the material color of the target's Renderer into an FSM color, once on entry or every
 * frame when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public class RZ_GetColor : FsmStateAction
	{
		
		public FsmOwnerDefault gameObject;
		
		


		
		[RequiredField]
		public FsmColor color;
		
		public bool everyFrame;
		
		
		public override void Reset()
		{
			gameObject = null;			
			
			color = Color.black;
			
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			DoGetColor();
			
			if (!everyFrame)
				Finish();
		}
		
		public override void OnUpdate()
		{
			DoGetColor();
		}
		
		void DoGetColor()
		{
			GameObject tempGO = Fsm.GetOwnerDefaultTarget(gameObject);
			
			// Reading material gives the renderer's own material instance, so runtime color
			// changes made through that property are picked up.
			color.Value = tempGO.GetComponent<Renderer>().material.color;
		}
	}
}
