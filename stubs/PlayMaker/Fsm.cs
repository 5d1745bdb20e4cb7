// Stand-in for PlayMaker's Fsm, FsmEvent, FsmOwnerDefault and FsmTemplate (HutongGames.PlayMaker). An Fsm runs one
// state at a time: StandInRun(actions) enters it (OnEnter in order), each frame calls OnUpdate on unfinished actions;
// the state ends when an action calls Fsm.Event (that event is the transition) or when all actions are finished
// ("FINISHED"). Events from outside (SendEvent, broadcasts) are only recorded. EventsSent lists every event in
// order; LastTransition is the event that ended the last state.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		FsmStateAction[] state;
		readonly PlayMakerFSM owner;

		internal Fsm(PlayMakerFSM owner) { this.owner = owner; }

		public GameObject GameObject => owner ? owner.gameObject : null;
		public FsmVariables Variables { get; } = new FsmVariables();
		public List<string> EventsSent { get; } = new List<string>();
		public string LastTransition { get; private set; }
		public bool StandInRunning => state != null;

		public void StandInRun(params FsmStateAction[] actions)
		{
			state = actions;
			foreach (var a in actions)
			{
				a.StandInEnter(this);
				FillUnset(a);
			}
			foreach (var a in actions)
			{
				if (state != actions)
					return;
				a.OnEnter();
			}
			EndIfFinished(actions);
		}

		internal void StandInUpdate()
		{
			var s = state;
			if (s == null)
				return;
			foreach (var a in s)
			{
				if (state != s)
					return;
				if (!a.Finished)
					a.OnUpdate();
			}
			EndIfFinished(s);
		}

		internal void StandInStop() => state = null;

		// Like PlayMaker's loaded actions: variable fields left unset hold fresh (none) variables, arrays empty ones.
		static void FillUnset(FsmStateAction action)
		{
			foreach (var f in action.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				var t = f.FieldType;
				if (f.GetValue(action) != null)
					continue;
				if (typeof(NamedVariable).IsAssignableFrom(t) || t == typeof(FsmOwnerDefault))
					f.SetValue(action, Activator.CreateInstance(t));
				else if (t.IsArray && typeof(NamedVariable).IsAssignableFrom(t.GetElementType()))
					f.SetValue(action, Array.CreateInstance(t.GetElementType(), 0));
			}
		}

		void EndIfFinished(FsmStateAction[] s)
		{
			if (state == s && Array.TrueForAll(s, a => a.Finished))
				Transition("FINISHED");
		}

		void Transition(string eventName)
		{
			EventsSent.Add(eventName);
			LastTransition = eventName;
			state = null;
		}

		public void Event(FsmEvent fsmEvent)
		{
			if (!FsmEvent.IsNullOrEmpty(fsmEvent))
				Transition(fsmEvent.Name);
		}

		internal void StandInReceive(string eventName)
		{
			if (!string.IsNullOrEmpty(eventName))
				EventsSent.Add(eventName);
		}

		public void BroadcastEvent(string fsmEventName) => PlayMakerFSM.BroadcastEvent(fsmEventName);

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
				return GameObject;
			return ownerDefault.GameObject?.Value;
		}
	}

	public class FsmEvent
	{
		public FsmEvent(string name) { Name = name; }
		public string Name { get; }
		public static bool IsNullOrEmpty(FsmEvent fsmEvent) => fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name);
	}

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption;
		public FsmGameObject GameObject;
	}

	public class FsmTemplate : ScriptableObject
	{
	}
}
