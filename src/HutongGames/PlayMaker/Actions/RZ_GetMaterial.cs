/*
 * Looks up a material in materials by exact name and stores it in material. If several match, the
 * last one wins; with no match, material keeps its previous value.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public class RZ_GetMaterial : FsmStateAction
	{
		
		public FsmMaterial[] materials;
		public FsmString Name;
		
		public FsmMaterial material;

		private Material tempMat;


		public override void OnEnter()
		{
			for(int i = 0; i < materials.Length; i++)
			{
				if(materials[i].Value.name == Name.Value)
				{
					material.Value = materials[i].Value;
				}
			}
			
			Finish();
			
			}		
		}
	}
