/*
 * Applies one material to each MeshRenderer under the owner object, itself included, except those
 * whose current material has one of four excluded names.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	public class RZ_SetMaterials : FsmStateAction
	{
		public FsmOwnerDefault GameObject;
		public FsmMaterial material;

		MeshRenderer[] meshRenderers;

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(GameObject);
			for (int i = 0; i < go.GetComponentsInChildren<MeshRenderer>().Length; i++)
			{
				// Unity names per-renderer material copies with an " (Instance)" suffix, so the
				// compared strings carry it too.
				if (go.GetComponentsInChildren<MeshRenderer>()[i].material.name != "BLIK1_CTRL (Instance)" && go.GetComponentsInChildren<MeshRenderer>()[i].material.name != "TEN1_CTRL (Instance)"
					&& go.GetComponentsInChildren<MeshRenderer>()[i].material.name != "BLIK2_CTRL (Instance)" && go.GetComponentsInChildren<MeshRenderer>()[i].material.name != "TEN2_CTRL (Instance)")
				{
					go.GetComponentsInChildren<MeshRenderer>()[i].material = material.Value;
				}
			}

			Finish();
		}
	}
}
