// Stand-in for PlayMaker's FsmStateAction (HutongGames.PlayMaker) and ComponentAction<T>
// (HutongGames.PlayMaker.Actions): the base of actions an Fsm state runs; Finish() marks the action done.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; set; }
		public GameObject Owner => Fsm?.GameObject;
		public bool Finished { get; private set; }

		internal void StandInEnter(Fsm fsm)
		{
			Fsm = fsm;
			Finished = false;
		}

		public void Finish() => Finished = true;
		public virtual void Reset() {}
		public virtual void OnEnter() {}
		public virtual void OnUpdate() {}
		public virtual string ErrorCheck() => "";
	}
}

namespace HutongGames.PlayMaker.Actions
{
	public abstract class ComponentAction<T> : FsmStateAction where T : Component
	{
	}
}
