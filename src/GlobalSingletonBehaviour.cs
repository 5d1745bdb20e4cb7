/*
 * Base of the app-wide singletons (AppState, AnalyticsService, the purchase controllers). The
 * first read of instance finds the component in the scene or creates it on a new root object
 * named "_autoGlobal_<Type>" that survives scene loads. Awake registers the first component and
 * runs DoAwake; a later duplicate removes itself. OnDestroy of the registered one runs DoDestroy.
 */
using UnityEngine;

public abstract class GlobalSingletonBehaviour<T> : MonoBehaviour where T : GlobalSingletonBehaviour<T>
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
				if (_instance == null) {
					var go = new GameObject(AppConfig.prefixAutoGlobalSingleton + typeof(T).Name);
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	// True while a live instance exists; reading it never creates one.
	public static bool isInstantiated { get { return _instance != null; } }

	public static void Run()
	{
		var _ = instance;
	}

	private void Awake()
	{
		if (_instance == null) {
			_instance = (T)this;
		} else if (!ReferenceEquals(_instance, this)) {
			Destroy(this);
			return;
		}
		DoAwake();
	}

	private void OnDestroy()
	{
		if (ReferenceEquals(_instance, this)) {
			DoDestroy();
			_instance = null;
		}
	}

	protected virtual void DoAwake()
	{
	}

	protected virtual void DoDestroy()
	{
	}
}
