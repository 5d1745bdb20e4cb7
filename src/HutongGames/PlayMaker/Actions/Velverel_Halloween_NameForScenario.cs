/*
 * Renames the owner and its first child using two digits. The character at index 8 of the
 * great-grandparent's name picks an offset of 0, 3 or 6, which is added to the digit at index 2 of
 * the parent's name. Example: "2" and "1" give the owner the name "P4" and its child "4_PERS". Any
 * other character at index 8 leaves the names unchanged.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	public class Velverel_Halloween_NameForScenario : FsmStateAction
	{
		
		
		public override void OnEnter()
		{
			GameObject scenario = Owner.transform.parent.parent.parent.gameObject;
			GameObject parent = Owner.transform.parent.gameObject;
			
			if (scenario.name.Substring(8, 1) == "1")
			{
				Owner.name = "P" + parent.name.Substring(2, 1);
				Owner.transform.GetChild(0).name = parent.name.Substring(2, 1) + "_PERS";
			}
			else if(scenario.name.Substring(8, 1) == "2")
			{
				Owner.name = "P" + (int.Parse(parent.name.Substring(2, 1)) + 3).ToString();
				Owner.transform.GetChild(0).name = (int.Parse(parent.name.Substring(2, 1)) + 3).ToString() + "_PERS";
			}
			else if(scenario.name.Substring(8, 1) == "3")
			{
				Owner.name = "P" + (int.Parse(parent.name.Substring(2, 1)) + 6).ToString();
				Owner.transform.GetChild(0).name = (int.Parse(parent.name.Substring(2, 1)) + 6).ToString() + "_PERS";
			}
		}
	}
}
