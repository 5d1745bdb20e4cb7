/*
 * Relays animation events from this object's Animation to Messenger broadcasts. ReplaceTexture
 * finds a descendant named by the event's string parameter and broadcasts it with the integer
 * parameter as "AE_ReplaceTexture", which BnAnimReplaceTextures listeners filter by object;
 * TransparentEffect forwards the whole event, logging it first when isTrace is set.
 */
using UnityEngine;

namespace Beldero.Anim
{
	[AddComponentMenu ("Beldero/AnimEventDecorator")]
	public class BnAnimEventDecorator : MonoBehaviour
	{
		public bool isTrace;

		private Animation _anim;

		/// <summary>
		/// Depth-first search that tests obj itself before its children and returns the first exact
		/// name match, or null when nothing in the subtree matches.
		/// </summary>
		GameObject FindObject(string nameObj, GameObject obj)
		{
			if(nameObj==obj.name) return obj;
			foreach (Transform child in obj.transform)
				if(child!=null)
				{
					GameObject res=FindObject(nameObj, child.gameObject);
					if(res!=null) return res;
				}
			return null;
		}

		void ReplaceTexture(AnimationEvent animEvent)
		{
			// The search starts at the Animation's own GameObject, so the event can name that
			// object or any descendant; with no match nothing is broadcast.
			var obj = FindObject(animEvent.stringParameter, _anim.transform.gameObject);
			if(obj)
				Messenger.Broadcast <int, GameObject>(
					"AE_ReplaceTexture",
					animEvent.intParameter,
					obj);
		}

		void TransparentEffect(AnimationEvent animEvent)
		{
			if(isTrace) 
				Debug.Log(
					("AE_TransparentEffect: object: "+animEvent.stringParameter+" alpha: "+animEvent.floatParameter+" framecount: "+animEvent.intParameter).AddTime()
					);
			Messenger.Broadcast <AnimationEvent>(
				"AE_TransparentEffect",
				animEvent);
		}
		
		// use this for initialization
		void Awake ()
		{
			_anim	= GetComponent<Animation>();
		}
	};
}
