/*
 * Picks a random material from materials into resultMaterial; with noRepeat set, it redraws when
 * that name was picked before. The name history is never cleared, so once every name has been
 * used, each call spends all 500 draws and keeps the last one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Gets material randomly from an array of Materials.")]
	public class RZ_GetRandomMaterial : ComponentAction<Renderer>
	{
        
		public FsmMaterial[] materials;
        
		public FsmMaterial resultMaterial;
		
		public FsmBool noRepeat;
		
		/// <summary>
		/// Caps the redraw loop at 500 draws so it ends even when every name is already in the
		/// history.
		/// </summary>
		int tries = 0;
        
		List<string> pickedNames = new List<string>();

		public override void OnEnter()
		{
			if(noRepeat.Value)
			{
				do
				{
					resultMaterial.Value = materials[UnityEngine.Random.Range(0, materials.Length)].Value;
					tries += 1;
				} while((pickedNames.Contains(resultMaterial.Value.name)) && (tries < 500));
			}
			else
			{
				resultMaterial.Value = materials[UnityEngine.Random.Range(0, materials.Length)].Value;
			}
			
			pickedNames.Add(resultMaterial.Value.name);
			tries = 0;
			Finish();
		}
	}
}
