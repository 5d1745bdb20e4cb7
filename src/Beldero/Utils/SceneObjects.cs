/*
 * Enumerates scene components and GameObjects, optionally including inactive ones, and builds
 * name, tag, root and first-match queries on top of them. With include_inactive,
 * Resources.FindObjectsOfTypeAll is used and anything carrying NonSceneHideFlags is filtered out.
 * Otherwise GameObject.FindObjectsOfType is used, which returns only active objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils
{
	public static class SceneObjects
	{
		/// <summary>
		/// An object carrying any of these flags is skipped by the include_inactive enumerations.
		/// </summary>
		private static HideFlags NonSceneHideFlags = HideFlags.HideInHierarchy
            | HideFlags.NotEditable
            | HideFlags.DontSaveInBuild | HideFlags.DontSaveInEditor
            | HideFlags.DontUnloadUnusedAsset;

		/// <summary>
		/// Results are yielded lazily, so nothing is searched until the sequence is enumerated.
		/// </summary>
		public static IEnumerable<T> Components<T>(bool include_inactive = true)
			where T : Component
		{
			if(include_inactive)
			{
				var objects = Resources.FindObjectsOfTypeAll<T>();
				for (int i = 0; i < objects.Length; i++)
				{
					T comp = objects[i];
					if(comp && ((comp.hideFlags & NonSceneHideFlags) == 0))
					{ yield return comp; }
				}
			}
			else
			{
				var objects = GameObject.FindObjectsOfType<T>();
				{
					for (int i = 0; i < objects.Length; i++)
					{
						T comp = objects[i];
						if(comp) { yield return comp; }
					}
				}
			}
		}

		public static IEnumerable<GameObject> Objects(
            bool include_inactive = true)
		{
			if(include_inactive)
			{
				var objects = Resources.FindObjectsOfTypeAll<GameObject>();
				for (int i = 0; i < objects.Length; i++)
				{
					GameObject go = objects[i];
					if((go.hideFlags & NonSceneHideFlags) == 0) { yield return go; }
				}
			}
			else
			{
				var objects = GameObject.FindObjectsOfType<GameObject>();
				{
					for (int i = 0; i < objects.Length; i++)
					{
						GameObject go = objects[i];
						yield return go;
					}
				}
			}
		}

		public static IEnumerable<Transform> Transforms(bool include_inactive = true)
		{
			return SceneObjects.Components<Transform>(include_inactive);
		}

		/// <summary>
		/// A HashSet makes sure each root is returned once, however many of its transforms were
		/// found.
		/// </summary>
		public static IEnumerable<Transform> Roots(bool include_inactive = true)
		{
			HashSet<Transform> result = new HashSet<Transform>();
			foreach (var tfm in SceneObjects.Components<Transform>(include_inactive))
			{
				result.Add(tfm.root);
			}
			return result;
		}

		public static IEnumerable<GameObject> ByName(string name,
            bool include_inactive = true)
		{
			foreach (GameObject go in SceneObjects.Objects(include_inactive))
			{
				if(go.name == name) { yield return go; }
			}
		}

		public static IEnumerable<GameObject> ByTag(string tag,
            bool include_inactive = true)
		{
			foreach (GameObject go in SceneObjects.Objects(include_inactive))
			{
				if(go.tag == tag) { yield return go; }
			}
		}

		/// <summary>
		/// Prefers the first component whose GameObject is active in the hierarchy, or, with
		/// checkOnlyGameObj false, the first whose component is also enabled. If no candidate
		/// qualifies, the first one found is returned, or null if none exist.
		/// </summary>
		public static T FirstComponent<T>(bool include_inactive = true,
            bool checkOnlyGameObj = true) where T : Component
		{
			if(checkOnlyGameObj)
			{
				if(!include_inactive)
				{
					// Without inactive objects, FindObjectOfType already returns only active ones,
					// so no extra filtering is done.
					return GameObject.FindObjectOfType<T>();
				}

				T first = null;
				foreach (var comp in SceneObjects.Components<T>(include_inactive))
				{
					if(comp.gameObject.activeInHierarchy) { return comp;  }
					if(!first) { first = comp; }
				}

				return first;
			}
			else
			{
				T first = null;
				foreach (var comp in SceneObjects.Components<T>(include_inactive))
				{
					if(ObjectUtils.IsComponentEnabled(comp, true)) { return comp; }
					if(!first) { first = comp; }
				}
				return first;
			}
		}
	}
}
