/*
 * Checks whether the Animation component on the owner-default target is playing the clip named
 * AnimName, and sends isPlaying or isNotPlaying. It checks once, or every frame when everyFrame is
 * set. An empty name, or a target without an Animation component, ends the action without sending
 * either event.
 */
using UnityEngine;



namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Velverel")]
	
	[Tooltip("Is animation is playing by name?")]
	public class RZ_AnimationIsPlayingWithName : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault animObj;
		public FsmEvent isPlaying;
		public FsmEvent isNotPlaying;
		public FsmString AnimName;
		public FsmBool everyFrame;
		
		private GameObject _go;
		private Animation _animation;
		
		public void DoCheckIsAnimationPlaying()
		{
			if (_animation != null)
			{
				if(AnimName.Value != "")
				{													
					if (_animation.IsPlaying(AnimName.Value))
						Fsm.Event(isPlaying);
					else
						Fsm.Event(isNotPlaying);
				}
				else
				{
					Finish();
				}
			}
			else
				Finish();
		}
		
		public override void OnEnter()
		{
			if (animObj != null)
			{
				_go = Fsm.GetOwnerDefaultTarget(animObj);
				_animation = _go.GetComponent<Animation>();
			}
			else
				Finish();
			
			// With everyFrame set, OnUpdate repeats this check and sends one of the two events
			// each frame.
			DoCheckIsAnimationPlaying();
			
			if (!everyFrame.Value)
				Finish();
		}
		
		public override void OnUpdate()
		{
			DoCheckIsAnimationPlaying();
		}
		
	}
}
