/*
 * Asset that maps audio clips to mixer group names, so that AudioController can send a clip to a
 * mixer group other than its sound group's. The lookup dictionary is rebuilt from the serialized
 * list whenever the asset is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils {
    [
        CreateAssetMenu(
            menuName = "Mage/Sound settings/Audio Mixer Settings",
            fileName = "AudioMixerGroupSettings"
        )
    ]
    public class AudioMixerGroupSettings : ScriptableObject {

        static AudioMixerGroupSettings _instance;
        public static AudioMixerGroupSettings instance {
            get {
                if (_instance == null) {
                    // Created from the resource path pieces on first access and then cached.
                    _instance = MgUnityHelper.CreateFromResources<AudioMixerGroupSettings>(
                        "AudioMixers/",
                        "AudioMixerGroupSettings",
                        ".asset"
                    );
                }
                return _instance;
            }
        }

        /// <summary>
        /// Each entry pairs a group name with clips. It is hidden in the default inspector.
        /// </summary>
        [SerializeField, HideInInspector]
        LabeledAudioClipGroup[] audioGroups;
        /// <summary>
        /// Not serialized, so it is built again in OnEnable from audioGroups.
        /// </summary>
        [System.NonSerialized]
        Dictionary<AudioClip, string> _clipsToGroupName
            = new Dictionary<AudioClip, string>();

        /// <summary>
        /// Returns null for a clip that is not listed, and callers then use the sound group's own
        /// mixer group.
        /// </summary>
        public string GetAudioMixerGroupName(AudioClip audioClip) {
            string res;
            if (_clipsToGroupName.TryGetValue(audioClip, out res)) {
                return res;
            }
            return null;
        }

        /// <summary>
        /// Leaves the existing map unchanged when there is no serialized data.
        /// </summary>
        void InitMapData() {
            if (audioGroups == null) return;

            _clipsToGroupName.Clear();

            for (int i = 0; i < audioGroups.Length; i++) {
                string groupName = audioGroups[i].groupName;
                AudioClip[] clips = audioGroups[i].clips;
                if (clips == null) continue;
                for (int j = 0; j < clips.Length; j++) {
                    if (clips[j] == null) continue;
                    // The first group that lists a clip wins. Later listings of the same clip are
                    // skipped.
                    if (_clipsToGroupName.ContainsKey(clips[j])) continue;

                    _clipsToGroupName.Add(clips[j], groupName);
                }
            }
        }
        void OnEnable() {
            InitMapData();
        }

        [System.Serializable]
        public struct LabeledAudioClipGroup {
            public string groupName;
            public AudioClip[] clips;
        }
    }
}
