/*
 * Enables the BoxCollider on the main camera for Lock, or disables it for Unlock, then finishes;
 * the camera must carry a BoxCollider.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Velverel")]
	public class RZ_LOCK_SCREEN : FsmStateAction
	
	{	
		public enum StatusEnum{Lock, Unlock}

		public StatusEnum Status; 
		
		public override void OnEnter()
		{
			switch(Status)
			{
				case StatusEnum.Lock:
				Camera.main.GetComponent<BoxCollider>().enabled = true;
				break;
					
				case StatusEnum.Unlock:
				Camera.main.GetComponent<BoxCollider>().enabled = false;
				break;
			}
			
			
			Finish();
		}
	}
}
