// Stand-in for PlayMaker's PlayMakerFSM component (global namespace): owns one Fsm, ticks its running state each
// frame, takes events by name (SendEvent) and broadcasts them to every enabled FSM, logging "PlayMaker event <name>".
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	static readonly List<PlayMakerFSM> live = new List<PlayMakerFSM>();
	Fsm fsm;

	public Fsm Fsm => fsm ??= new Fsm(this);
	public FsmVariables FsmVariables => Fsm.Variables;
	public FsmTemplate FsmTemplate { get; private set; }

	void OnEnable() { if (!live.Contains(this)) live.Add(this); }
	void OnDisable() => live.Remove(this);
	internal override void StandInTick() => Fsm.StandInUpdate();

	public void SendEvent(string eventName) => Fsm.StandInReceive(eventName);

	public void SetFsmTemplate(FsmTemplate template)
	{
		FsmTemplate = template;
		Fsm.StandInStop();
	}

	public static void BroadcastEvent(string fsmEventName)
	{
		Debug.Log("PlayMaker event " + fsmEventName);
		foreach (var f in live.ToArray())
			if (f)
				f.Fsm.StandInReceive(fsmEventName);
	}

	internal static void StandInReset() => live.Clear();
}
