// Stand-in for UnityEngine.Events: UnityAction and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent {
		// Runtime listeners are not serialized, so a clone starts without them (as in Unity).
		[NonSerialized] List<UnityAction> m_Calls;

		public void AddListener(UnityAction call) => (m_Calls ??= new List<UnityAction>()).Add(call);
		public void Invoke() {
			if (m_Calls == null) return;
			foreach (var call in m_Calls.ToArray()) call();
		}
	}
}
