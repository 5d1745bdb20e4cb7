/*
 * Stores the name of the target Renderer's material, without the " (Instance)" suffix Unity
 * appends to instanced materials.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public class RZ_GetGOMaterialName : FsmStateAction
	{
		
		public FsmOwnerDefault GameObject;
		
		public FsmString Name;
		

		public override void OnEnter()
		{
			Name.Value = Fsm.GetOwnerDefaultTarget(GameObject).GetComponent<Renderer>().material.name;
			if(Name.Value.Contains(" (Instance)"))
			{
				// 11 is the length of " (Instance)", so the last eleven characters are removed.
				Name.Value = Name.Value.Substring(0, Name.Value.Length - 11);
			}
			Finish();
			
			}		
		}
	}
