/*
 * Makes a particle system render GO's mesh and material by assigning GO's shared mesh and shared
 * material to the particle's ParticleSystemRenderer.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public class RZ_motherDayParticle : FsmStateAction
	{
		public FsmGameObject GO;
		public FsmGameObject particle;

		Material mat;
		Mesh mesh;
		
		public override void OnEnter()
		{
			// The shared material is used so that no per-renderer instance is created, as reading
			// the material property would do.
			mat = GO.Value.GetComponent<MeshRenderer>().sharedMaterial;
			mesh = GO.Value.GetComponent<MeshFilter>().sharedMesh;
			
			particle.Value.GetComponent<ParticleSystemRenderer>().mesh = mesh;
			particle.Value.GetComponent<ParticleSystemRenderer>().material = mat;
			
			Finish();
		}
	}
}
