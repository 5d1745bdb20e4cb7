// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): scenes are builders registered with
// StandIn.Engine.AddScene; LoadScene takes effect at the next frame; [RuntimeInitializeOnLoadMethod]s run after the first load.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	/// <summary>
	/// Unity's Scene also has path, isLoaded and more, but here only name, buildIndex and
	/// GetRootGameObjects exist.
	/// </summary>
	public struct Scene
	{
		internal int handle;
		internal Scene(int handle) { this.handle = handle; }

		public string name => SceneManager.Info(handle).name;
		public int buildIndex => SceneManager.Info(handle).index;

		public GameObject[] GetRootGameObjects()
		{
			var r = new List<GameObject>();
			foreach (var o in Object.all.Values)
				if (o is GameObject g && (object)g.tf.parentT == null && !g.template && g.sceneHandle == handle) r.Add(g);
			return r.ToArray();
		}
	}

	public static class SceneManager
	{
		internal const int DontDestroyHandle = -1;
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly Dictionary<int, (string name, int index)> infos = new Dictionary<int, (string, int)>();
		static readonly List<(int index, LoadSceneMode mode)> pending = new List<(int, LoadSceneMode)>();
		static int active, lastHandle, building;
		static bool anyLoaded;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager() { StandInReset(); }

		internal static void StandInReset()
		{
			scenes.Clear();
			infos.Clear();
			pending.Clear();
			infos[DontDestroyHandle] = ("DontDestroyOnLoad", -1);
			infos[active = lastHandle = 1] = ("", -1);
			building = 0;
			anyLoaded = false;
			sceneLoaded = null;
		}

		internal static (string name, int index) Info(int handle) => infos.TryGetValue(handle, out var i) ? i : (null, -1);
		// The scene new GameObjects belong to: the one being built, else the active one.
		internal static int StandInTargetHandle => building != 0 ? building : active;
		internal static void StandInAdd(string name, Action build) => scenes.Add((name, build));

		public static int sceneCountInBuildSettings => scenes.Count;
		public static Scene GetActiveScene() => new Scene(active);

		public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			int i = scenes.FindIndex(s => s.name == sceneName);
			if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			else LoadScene(i, mode);
		}
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
			else pending.Add((sceneBuildIndex, mode));
		}

		// Start of a frame: load what LoadScene asked for during the previous one.
		internal static void StandInApplyPending()
		{
			var now = pending.ToArray();
			pending.Clear();
			foreach (var (index, mode) in now) Load(index, mode);
		}

		static void Load(int index, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var o in new List<Object>(Object.all.Values))
					if (o is GameObject g && (object)g.tf.parentT == null && !g.template && g.sceneHandle != DontDestroyHandle) StandInLoop.DestroyNow(g);
			}
			int handle = ++lastHandle;
			infos[handle] = (scenes[index].name, index);
			if (mode == LoadSceneMode.Single) active = handle;
			bool first = !anyLoaded;
			anyLoaded = true;
			StandInLoop.BeginDefer();
			building = handle;
			try { scenes[index].build?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
			finally
			{
				building = 0;
				StandInLoop.EndDefer();
			}
			if (sceneLoaded != null)
				foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
					try { h(new Scene(handle), mode); } catch (Exception e) { Debug.LogException(e); }
			if (first) RunInitializers();
		}

		static List<MethodInfo> initializers;
		static int scannedAssemblies;

		// [RuntimeInitializeOnLoadMethod] statics in the Stubs assembly and the assemblies that build on it.
		static void RunInitializers()
		{
			var loadedNow = AppDomain.CurrentDomain.GetAssemblies();
			if (initializers == null || scannedAssemblies != loadedNow.Length)
			{
				initializers = FindInitializers(loadedNow);
				scannedAssemblies = AppDomain.CurrentDomain.GetAssemblies().Length;
			}
			// Every initializer runs here, after the first scene is built, whatever load type its
			// attribute names; Unity runs BeforeSceneLoad ones before the scene loads.
			foreach (var m in initializers)
				try { m.Invoke(null, null); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		static List<MethodInfo> FindInitializers(Assembly[] assemblies)
		{
			var stubs = typeof(Object).Assembly;
			string stubsName = stubs.GetName().Name;
			var seen = new SortedDictionary<string, Assembly>(StringComparer.Ordinal);
			foreach (var a in assemblies)
			{
				if (a != stubs && !Array.Exists(a.GetReferencedAssemblies(), n => n.Name == stubsName)) continue;
				seen[a.FullName] = a;
				foreach (var n in a.GetReferencedAssemblies())
					try { var r = Assembly.Load(n); if (Array.Exists(r.GetReferencedAssemblies(), x => x.Name == stubsName)) seen[r.FullName] = r; }
					catch (Exception) { }
			}
			var found = new List<MethodInfo>();
			foreach (var a in seen.Values)
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
				Array.Sort(types, (x, y) => string.CompareOrdinal(x.FullName, y.FullName));
				foreach (var t in types)
					if (!t.ContainsGenericParameters)
						foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0) found.Add(m);
			}
			return found;
		}
	}
}
