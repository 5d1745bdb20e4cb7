/*
 * Sets a target Renderer's material to the listed material whose name matches a string, then
 * finishes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	public class RZ_SetMaterial : FsmStateAction
	{
		public FsmGameObject GameObject;
		public FsmMaterial[] materials;
		public FsmString Name;

		Material tempMat;

        public override void OnEnter()
        {
            tempMat = null;
            for (int i = 0; i < materials.Length; i++)
            {
                // With duplicate names the last match wins; with none, the renderer is left as it
                // was.
                if (materials[i].Value.name == Name.Value)
                {
                    tempMat = materials[i].Value;
                }
            }
            if (tempMat != null)
                GameObject.Value.GetComponent<Renderer>().material = tempMat;

            Finish();
        }
    }
}
