/*
 * Service locator for one service interface: RegisterClass chooses the implementation and drops
 * any earlier instance; instance creates the registered class on first read (a component on a
 * new persistent "_auto_" object when the class is a Component, else through its parameterless
 * constructor). Without a registration instance is null.
 */
using System;
using UnityEngine;

public static class MgSvcFactory<TService> where TService : class
{
	private static Type _class;
	private static TService _instance;

	public static void RegisterClass<TImpl>() where TImpl : TService
	{
		_class = typeof(TImpl);
		_instance = null;
	}

	public static TService instance
	{
		get
		{
			var unityObject = _instance as UnityEngine.Object;
			if (_instance == null || (!ReferenceEquals(unityObject, null) && unityObject == null)) {
				_instance = _class == null ? null : Create();
			}
			return _instance;
		}
	}

	private static TService Create()
	{
		if (typeof(Component).IsAssignableFrom(_class)) {
			var go = new GameObject(AppConfig.prefixAutoObject + _class.Name);
			UnityEngine.Object.DontDestroyOnLoad(go);
			return go.AddComponent(_class) as TService;
		}
		return (TService)Activator.CreateInstance(_class);
	}
}
