/*
 * Replaces the template of the PlayMakerFSM on the owner object.
 */
using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Velverel/FunnyFoods2+")]
	public class SetGOTemplate : FsmStateAction
	{
		public FsmOwnerDefault GameObject;
		public FsmTemplate template;

		public override void OnEnter()
		{
			try
			{
				Fsm.GetOwnerDefaultTarget(GameObject).GetComponent<PlayMakerFSM>().SetFsmTemplate(template);
				Finish();
			}
			catch
			{
                // Any failure, such as a missing PlayMakerFSM component, is only logged; the
                // action still finishes.
                Debug.LogError("Нету преймейкера или что то другое");
                Finish();
            }

		}
	}
}
