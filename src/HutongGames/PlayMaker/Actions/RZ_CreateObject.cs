/*
 * On entering the state, clones gameObject, parents, positions, rotates and tags each clone by the
 * flags, and writes each clone to storeObject, so the last one stays there; it can then unload
 * unused assets and finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Syrador")]
	[Tooltip("Creates copies of a Game Object and stores the last one.")]
	public class RZ_CreateObject : FsmStateAction
	{
		[RequiredField]
		public FsmGameObject gameObject;
		public FsmInt newObjectCount;
		public FsmGameObject parentObject;
		public FsmVector3 position;
		public FsmBool LocalPosition;
		public FsmBool resetLocalPosition;
		public FsmBool resetLocalRotation;
		public FsmString tag;
		public FsmBool useUnloadAssets;
		public FsmBool getSourceObjectName;
		public FsmBool getSourceObjectRotation;
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeObject;
		public bool DontUseFinish;

		public override void OnEnter()
		{
			GameObject original = gameObject.Value;
			if (original != null)
			{
				GameObject parent = parentObject != null ? parentObject.Value : null;
				// Mathf.Max makes a count of zero or below still produce one clone.
				for (int n = 0; n < Mathf.Max(1, newObjectCount.Value); n++)
				{
					GameObject newObject = Object.Instantiate(original);
					if (getSourceObjectName.Value)
						newObject.name = original.name;
					if (parent != null)
						newObject.transform.parent = parent.transform;
					if (position != null)
					{
						if (LocalPosition.Value)
							newObject.transform.localPosition = position.Value;
						else
							newObject.transform.position = position.Value;
					}
					// This runs after the position step, so it overrides any localPosition set
					// there.
					if (resetLocalPosition.Value)
						newObject.transform.localPosition = Vector3.zero;
					// World rotation is set after parenting; resetLocalRotation below then
					// overrides it against the parent.
					newObject.transform.rotation = getSourceObjectRotation.Value ? original.transform.rotation : Quaternion.identity;
					if (resetLocalRotation.Value)
						newObject.transform.localRotation = Quaternion.identity;
					if (!string.IsNullOrEmpty(tag.Value))
						newObject.tag = tag.Value;
					storeObject.Value = newObject;
				}
				if (useUnloadAssets.Value)
					Resources.UnloadUnusedAssets();
			}

			// With DontUseFinish set, the action stays active after OnEnter.
			if (!DontUseFinish)
				Finish();
		}
	}
}
