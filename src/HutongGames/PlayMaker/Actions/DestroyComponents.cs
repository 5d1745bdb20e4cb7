/*
 * Walks a GameObject and each of its descendants depth-first and destroys every component whose
 * runtime type name matches any non-null entry of the component array.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Syrador")]
	[Tooltip("Destroys the named Components on a Game Object and all its children.")]
	public class DestroyComponents : FsmStateAction
	{
		[UIHint(UIHint.ScriptComponent)]
		[Tooltip("The name of the Components to destroy.")]
		public FsmString[] component;

		public void RecursiveDoDestroyComponent(GameObject go)
		{
			foreach (Component c in go.GetComponents<Component>())
			{
				for (int j = 0; j < component.Length; j++)
				{
					// Type.Name carries no namespace, so an entry such as "BoxCollider" matches
					// UnityEngine.BoxCollider.
					if (component[j] != null && c.GetType().Name == component[j].Value)
						Object.Destroy(c);
				}
			}
			for (int j = 0; j < go.transform.childCount; j++)
			{
				RecursiveDoDestroyComponent(go.transform.GetChild(j).gameObject);
			}
		}
	}
}
