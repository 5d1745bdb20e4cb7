/*
 * Loads one AudioMixer from Resources on first use and indexes its groups by name. It also exposes
 * mixer parameters, which can optionally be converted between linear gain and decibels.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

namespace Beldero.Utils {
    public static class MageAudioMixer {
        static string resource_path
            = "AudioMixers/MageAudioMixer";
        static Object mixer_controller = null;
        static AudioMixer _mixer;
        public static AudioMixer mixer {
            get { Init(); return _mixer; }
        }

        static Dictionary<string, AudioMixerGroup> groups
            = new Dictionary<string, AudioMixerGroup>();
        static void Init() {
            Object mixer_controller_loaded;
            // Once loading has succeeded, this check keeps Init from running again. If
            // Resources.Load fails, the field stays null and every later call tries again.
            if (MageAudioMixer.mixer_controller != null) return;
            mixer_controller_loaded = Resources.Load(resource_path);
            if (!mixer_controller_loaded) return;
            MageAudioMixer.mixer_controller = mixer_controller_loaded;
            MageAudioMixer._mixer = mixer_controller as AudioMixer;

            // An empty search string matches every group in the mixer.
            foreach (AudioMixerGroup group in _mixer.FindMatchingGroups(string.Empty)) {
                // Group lookup is by name only, so for a duplicate name the first group found is
                // kept and the error is logged.
                if (groups.ContainsKey(group.name)) {
                    Debug.LogError(MgUnityExtension.AddTime("Audio mixer groups must have unique names"));
                    continue;
                }
                groups.Add(group.name, group);
            }
        }
        /// <summary>
        /// Returns null when the mixer did not load or has no group by that name.
        /// </summary>
        public static AudioMixerGroup GetGroup(string name) {
            Init();
            AudioMixerGroup group;
            if (!groups.TryGetValue(name, out group)) {
                return null;
            }
            return group;
        }
        public static bool ClearFloat(string name) {
            return mixer.ClearFloat(name);
        }
        public static bool GetFloat(
            string name,
            out float value,
            bool convert_dB = false
        ) {
            bool result = mixer.GetFloat(name, out value);
            // Converts the stored decibel value to linear gain: -6.02 dB gives about 0.5.
            if (convert_dB) value = dB_to_lin(value);
            return result;
        }
        public static bool SetFloat(
            string name,
            float value,
            bool convert_dB = false
        ) {
            // Converts linear gain to decibels: 0.5 gives 20 × log10(0.5) ≈ -6.02.
            if (convert_dB) value = lin_to_dB(value);
            return mixer.SetFloat(name, value);
        }
        /// <summary>
        /// Zero or negative gain has no logarithm, so it maps to -144.
        /// </summary>
        static float lin_to_dB(float v) {
            return v > 0 ? (20 * Mathf.Log10(v)) : -144;
        }
        static float dB_to_lin(float v) {
            return Mathf.Pow(10, v / 20);
        }
    }
}
