using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	public class Velverel_Halloween_NameForScenario : FsmStateAction
	{
		
		
		public override void OnEnter()
		{
			GameObject s = Owner.transform.parent.parent.parent.gameObject;
			GameObject gameObject = Owner.transform.parent.gameObject;
			
			if (s.name.Substring(8, 1) == "1")
			{
				Owner.name = "P" + gameObject.name.Substring(2, 1);
				Owner.transform.GetChild(0).name = gameObject.name.Substring(2, 1) + "_PERS";
			}
			else if(s.name.Substring(8, 1) == "2")
			{
				Owner.name = "P" + (int.Parse(gameObject.name.Substring(2, 1)) + 3).ToString();
				Owner.transform.GetChild(0).name = (int.Parse(gameObject.name.Substring(2, 1)) + 3).ToString() + "_PERS";
			}
			else if(s.name.Substring(8, 1) == "3")
			{
				Owner.name = "P" + (int.Parse(gameObject.name.Substring(2, 1)) + 6).ToString();
				Owner.transform.GetChild(0).name = (int.Parse(gameObject.name.Substring(2, 1)) + 6).ToString() + "_PERS";
			}
		}
	}
}
