// Stand-in for the Bugo sign-in SDK (namespace BugoSDK): BugoGlobal is the SDK's scene object (it registers itself
// in Awake); BugoHelper's account is never premium, so Auth and the debug calls log the request and answer
// "not premium" through AuthEvent at once. BugoInitScene builds the SDK's BugoInit scene for the build settings.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BugoSDK
{
	public class BugoGlobal : MonoBehaviour
	{
		public static BugoGlobal _bugoGlobal;

		void Awake()
		{
			if (_bugoGlobal == null)
				_bugoGlobal = this;
		}

		internal static void StandInReset() => _bugoGlobal = null;
	}

	// The SDK's BugoInit scene: makes the BugoGlobal object, kept across loads, then loads the game's first scene again.
	public static class BugoInitScene
	{
		public const string Name = "BugoInit";

		public static void Build()
		{
			var go = new GameObject("BugoGlobal");
			go.AddComponent<BugoGlobal>();
			UnityEngine.Object.DontDestroyOnLoad(go);
			Debug.Log("Bugo " + Name + ": BugoGlobal made, loading the first scene");
			SceneManager.LoadScene(0);
		}
	}

	public static class BugoHelper
	{
		public static bool _DebugAuthReturn;
		public static event Action<bool> AuthEvent;

		public static bool IsPremiumAccount => false;

		public static void Auth() => Answer("Bugo Auth -> not premium");

		public static void DebugAuthReturnSet(bool authReturn)
		{
			_DebugAuthReturn = authReturn;
			Debug.Log("Bugo DebugAuthReturnSet " + authReturn);
		}

		public static void DebugAuthChange(bool authValue) => Answer("Bugo DebugAuthChange " + authValue + " -> not premium");

		static void Answer(string log)
		{
			Debug.Log(log);
			AuthEvent?.Invoke(IsPremiumAccount);
		}

		internal static void StandInReset()
		{
			_DebugAuthReturn = false;
			AuthEvent = null;
		}
	}
}
