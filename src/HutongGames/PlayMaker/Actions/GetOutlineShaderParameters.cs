/*
 * Copies the base color and outline shader parameters from the MeshRenderer material of each
 * object in objs into FSM float variables. It does this once on entry, or again on every update
 * when everyFrame is set. All objects write into the same variables, so after a pass they hold the
 * values of the last listed object that has a MeshRenderer. Objects without one are skipped and
 * leave the variables unchanged.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Velverel/FunnyFoods2+")]
	public class GetOutlineShaderParameters : FsmStateAction
	{		
		public FsmGameObject[] objs;
		
		public FsmFloat A;
		
		public FsmFloat R;
        
		public FsmFloat G;
        
		public FsmFloat B;
        
		public FsmFloat OutlineSize;
        
		public FsmFloat TextureInfluence;
        
		public FsmFloat OutlineR;
        
		public FsmFloat OutlineG;
        
		public FsmFloat OutlineB;
        
		public FsmFloat OutlineA;
		
		
		
		public FsmBool everyFrame;
		

		public override void OnEnter()
		{	
			for(int i = 0; i < objs.Length; i++)
			{
				SetParam(objs[i].Value.gameObject);
			}
			
			if (!everyFrame.Value)
				Finish();
		}
		
		public override void OnUpdate()
		{
			for(int i = 0; i < objs.Length; i++)
			{
				SetParam(objs[i].Value.gameObject);
			}
		}
		
		/// <summary>
		/// Reads through the renderer's material property, which Unity resolves to a per-renderer
		/// material instance, so runtime changes made through that property are seen.
		/// </summary>
		public void SetParam(GameObject go)
		{
			Renderer t;
			t = go.GetComponent<MeshRenderer>();
			
			if(t != null)
			{				
				R.Value = t.material.color.r;
                G.Value = t.material.color.g;
                B.Value = t.material.color.b;
                A.Value = t.material.color.a;
				
                // The outline color is fetched as a vector whose x, y, z and w carry red, green,
                // blue and alpha.
                OutlineR.Value = t.material.GetVector("_OutlineColor").x;
                OutlineG.Value = t.material.GetVector("_OutlineColor").y;
                OutlineB.Value = t.material.GetVector("_OutlineColor").z;
                OutlineA.Value = t.material.GetVector("_OutlineColor").w;
				
                OutlineSize.Value = go.GetComponent<Renderer>().material.GetFloat("_OutlineSize");				
                TextureInfluence.Value = go.GetComponent<Renderer>().material.GetFloat("_TexInfluence");				
			}
		}
	}
}
