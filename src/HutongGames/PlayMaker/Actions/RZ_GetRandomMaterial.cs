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
		
		int index = 0;
        
		List<string> temp = new List<string>();

		public override void OnEnter()
		{
			if(noRepeat.Value)
			{
				do
				{
					resultMaterial.Value = materials[UnityEngine.Random.Range(0, materials.Length)].Value;
					index += 1;
				} while((temp.Contains(resultMaterial.Value.name)) && (index < 500));
			}
			else
			{
				resultMaterial.Value = materials[UnityEngine.Random.Range(0, materials.Length)].Value;
			}
			
			temp.Add(resultMaterial.Value.name);
			index = 0;
			Finish();
		}
	}
}
