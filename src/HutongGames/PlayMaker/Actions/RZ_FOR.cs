/*
 * Acts as a counting loop. On each state entry it advances Index and sends loop, until Index
 * reaches To minus one; then it sends exit instead and, if ResetIndexOnExit is set, resets Index
 * to From.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FF2_Velverel")]
	public class RZ_FOR : FsmStateAction
	{
		public FsmInt From;
		public FsmInt To;
		public FsmInt Index;
		public FsmBool ResetIndexOnExit;
		public FsmEvent loop;
		public FsmEvent exit;
		
		public override void OnEnter()
		{
			DoIntCompare();
		}
		
		void DoIntCompare()
		{
			// Example with Index 0 and To 3: the first two entries raise Index to 1 and then 2 and
			// send loop, and the third sees 2 >= 2 and sends exit.
			if (Index.Value >= To.Value - 1)
			{
				if (ResetIndexOnExit.Value)
				{
					Index.Value = From.Value;
				}
				
				if (exit == null)
				{
					Finish();
				}
				
				Fsm.Event(exit);
				return;
			}
			
			Index.Value += 1;
			
			if (loop == null)
			{
				Finish();
			}
			
			Fsm.Event(loop);
		}
		
		/// <summary>
		/// Editor-side validation that flags the action when neither event is set.
		/// </summary>
		public override string ErrorCheck()
		{
			if (FsmEvent.IsNullOrEmpty(loop) && FsmEvent.IsNullOrEmpty(exit))
			{
				return "Action sends no events!";
			}
			return "";
		}
	}
}
