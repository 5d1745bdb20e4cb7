// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup: a mixer asset (<path>.asset.json, "$type":
// "UnityEngine.Audio.AudioMixer") listing its groups by path ("Master/sfx") and its exposed float parameters with their
// snapshot values; SetFloat overrides a parameter, ClearFloat returns it to the snapshot value.
using System.Collections.Generic;

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		public string[] groups = new string[0];
		public Dictionary<string, float> exposedParameters = new Dictionary<string, float>();
		readonly Dictionary<string, float> overrides = new Dictionary<string, float>();
		List<(string path, AudioMixerGroup group)> made;

		// Groups whose path contains subPath ("" gives all), as Unity matches them.
		public AudioMixerGroup[] FindMatchingGroups(string subPath) {
			if (made == null) {
				made = new List<(string, AudioMixerGroup)>();
				foreach (var path in groups) made.Add((path, new AudioMixerGroup { name = path.Substring(path.LastIndexOf('/') + 1) }));
			}
			return made.FindAll(g => g.path.Contains(subPath ?? "")).ConvertAll(g => g.group).ToArray();
		}

		public bool SetFloat(string name, float value) {
			if (!exposedParameters.ContainsKey(name)) return false;
			overrides[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) {
			if (!exposedParameters.TryGetValue(name, out value)) return false;
			if (overrides.TryGetValue(name, out var set)) value = set;
			return true;
		}

		public bool ClearFloat(string name) => exposedParameters.ContainsKey(name) && (overrides.Remove(name) || true);
	}

	public class AudioMixerGroup : Object { }
}
