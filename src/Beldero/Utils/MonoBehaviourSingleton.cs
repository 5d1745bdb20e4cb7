/*
 * Base of the per-type singleton components (InputMT, AudioController, DebugGUI, MouseEmulator,
 * PoolManager). Instance finds the component in the scene (only on active objects when the
 * type's MonoBehaviourSingletonAttribute says OnlyActive); when none is found and the attribute
 * says AutoCreate, it creates one on a new root object named "_auto_<Type>", kept across scene
 * loads when the attribute says DontDestroyOnLoad. A component may also register itself.
 */
using System;
using UnityEngine;

namespace Beldero.Utils
{
	public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null) {
					var attr = (MonoBehaviourSingletonAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(MonoBehaviourSingletonAttribute));
					bool onlyActive = attr != null && attr.OnlyActive;
					foreach (T found in FindObjectsOfType<T>()) {
						if (!onlyActive || found.isActiveAndEnabled) {
							_instance = found;
							break;
						}
					}
					if (_instance == null && attr != null && attr.AutoCreate) {
						var go = new GameObject(AppConfig.prefixAutoObject + typeof(T).Name);
						if (attr.DontDestroyOnLoad) {
							DontDestroyOnLoad(go);
						}
						T created = go.AddComponent<T>();
						if (_instance == null) {
							_instance = created;
						}
					}
				}
				return _instance;
			}
			set
			{
				_instance = value;
			}
		}
	}
}
