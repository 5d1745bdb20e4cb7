/*
 * Sets only the alpha of the material colour on a Transform's Renderer and on every descendant's,
 * keeping RGB; Transforms without a Renderer are skipped, though their children are still visited.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Syrador")]
	[Tooltip("Sets the alpha of the material colour of a Transform and all its children.")]
	public class RM_SetAlpha : FsmStateAction
	{
		[HasFloatSlider(0, 1)]
		public FsmFloat alpha;

		public void RecursiveSetAlpha(Transform t)
		{
			Renderer rend = t.GetComponent<Renderer>();
			if (rend != null && rend.material != null)
			{
				Color color = rend.material.color;
				color.a = alpha.Value;
				rend.material.color = color;
			}
			for (int j = 0; j < t.childCount; j++)
			{
				RecursiveSetAlpha(t.GetChild(j));
			}
		}
	}
}
