/*
 * Stores InputMT.GetMouseButton for the chosen button, with the enum cast to its integer index,
 * into a Bool variable on entry and again every frame; the action never finishes by itself.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Input)]
	[Tooltip("Gets the pressed state of the specified Mouse Button and stores it in a Bool Variable. See Unity Input Manager doc.")]
	public class RZ_GetMouseButton : FsmStateAction
	{
		[RequiredField]
		public MouseButton button;
		
		[UIHint(UIHint.Variable)]
		[RequiredField]
		public FsmBool storeResult;
		
		public override void Reset()
		{
			button = MouseButton.Left;
			storeResult = null;
		}

		public override void OnEnter()
		{
            storeResult.Value = InputMT.GetMouseButton((int)button);
        }
		
		public override void OnUpdate()
		{
            storeResult.Value = InputMT.GetMouseButton((int)button);
        }
	}
}
