// Stand-in for UnityEngine.ScriptableObject: CreateInstance runs Awake and OnEnable.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			StandInLoop.Call(o, "Awake");
			StandInLoop.Call(o, "OnEnable");
			return o;
		}
	}
}
