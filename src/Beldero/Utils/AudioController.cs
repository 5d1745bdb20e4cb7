/*
 * Keeps named sound groups that play clips as AudioSources, either on a given object or on a new
 * child of the main camera, and routes each one to a mixer group. Each frame LateUpdate first
 * checks the active listener, then updates every group, and each group updates its sounds. That
 * update applies fades, multiplies sound volume by group volume, mutes disabled groups, and
 * destroys sounds that have stopped. Group names are static dictionary keys, so groups and their
 * sounds live across scenes and belong to no one component instance. A listener that is destroyed
 * after one existed makes every sound run its unload fade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Beldero.Utils {

    [MonoBehaviourSingletonAttribute(false, true, true)]
    public class AudioController : MonoBehaviourSingleton<AudioController> {

        /*
         * Objects & fields
         */

        private const bool legacy_mode = true;
        /// <summary>
        /// Group names map to Group objects. Entries are added by GetGroup and are never removed.
        /// </summary>
        static Dictionary<string, Group> groups
            = new Dictionary<string, Group>();
        /// <summary>
        /// Stays true once a listener has been found, so that losing it can later be told apart
        /// from never having had one.
        /// </summary>
        static bool _listener_existed = false;
        static AudioListener _listener = null;
        /// <summary>
        /// Reading this property first runs UpdateListener, so it can start unload fades as a side
        /// effect.
        /// </summary>
        static AudioListener listener {
            get {
                UpdateListener();
                return _listener;
            }
        }

        /*
         * Listener
         */

        static void UpdateListener() {
            // Searches again only when the cached listener is missing or not active and enabled,
            // so a working listener costs no search each frame.
            if (!_listener || !_listener.isActiveAndEnabled) {
                // Unload fades run only when the cached listener has been destroyed and one
                // existed before. A listener that is only disabled does not trigger them.
                if (!_listener && _listener_existed) {
                    FadeUnload();
                }
                _listener = FindActiveListener();
                // Uses the UnityEngine.Object bool conversion, so this is false when no active
                // listener was found.
                _listener_existed = _listener;
            }
        }
        /// <summary>
        /// Prefers an active, enabled AudioListener on Camera.main and otherwise falls back to a
        /// scene-wide search.
        /// </summary>
        static AudioListener FindActiveListener() {
            Camera cam = Camera.main;
            if (cam) {
                AudioListener component = cam.GetComponent<AudioListener>();
                if (component && component.isActiveAndEnabled) {
                    return component;
                }
            }
            return SceneObjects.FirstComponent<AudioListener>(false, false);
        }
        /// <summary>
        /// Fades out and destroys every live sound whose unloadFade is zero or more, using that
        /// value as the duration. unloadFade starts at 0, so by default sounds are destroyed at
        /// once. A negative value keeps a sound.
        /// </summary>
        static void FadeUnload() {
            foreach (Group g in groups.Values) {
                foreach (Sound s in g.sounds) {
                    if (s.unloadFade >= 0) {
                        s.Fade(s.unloadFade, -1);
                    }
                }
            }
        }

        /*
         * Group functions
         */

        public static IEnumerable<Group> IterGroups() {
            return groups.Values;
        }
        /// <summary>
        /// Creates a missing group on first use, so any name is valid. The group's mixer group may
        /// be null if the mixer has no group with that name.
        /// </summary>
        public static Group GetGroup(string name) {
            Group group = null;
            if (!groups.TryGetValue(name, out group)) {
                group = new Group(name);
                groups[name] = group;
            }
            return group;
        }
        /// <summary>
        /// Counts every tracked entry, including sounds that have stopped but that a group update
        /// has not yet removed.
        /// </summary>
        public static int SoundsCount {
            get {
                int count = 0;
                foreach (Group g in groups.Values) {
                    count += g.SoundsCount;
                }
                return count;
            }
        }

        /*
         * Finder functions
         */

        public static IEnumerable<Sound> Find(AudioClip clip) {
            foreach (Group g in groups.Values) {
                foreach (Sound s in g.Find(clip)) yield return s;
            }
        }
        /// <summary>
        /// Compares clip names, so clips from different assets that share a name all match.
        /// </summary>
        public static IEnumerable<Sound> Find(string clip_name) {
            foreach (Group g in groups.Values) {
                foreach (Sound s in g.Find(clip_name)) yield return s;
            }
        }

        /*
         * Play functions
         */

        public static Sound Play(
            string group_name,
            AudioClip clip,
            float speed = 1,
            bool loop = false
        ) {
            // Plays in 2D on a new object under the main camera.
            return GetGroup(group_name).Play(clip, speed, loop);
        }
        public static Sound Play(
            string group_name,
            GameObject gameObj,
            AudioClip clip,
            float speed = 1,
            bool loop = false
        ) {
            return GetGroup(group_name).Play(gameObj, clip, speed, loop);
        }
        /// <summary>
        /// spatial is passed through as the AudioSource spatial blend, where 0 is 2D and 1 is 3D.
        /// </summary>
        public static Sound Play(
            string group_name,
            AudioClip clip,
            GameObject gameObj,
            float spatial,
            float speed = 1,
            bool loop = false
        ) {
            return GetGroup(group_name).Play(clip, gameObj, spatial, speed, loop);
        }

        /*
         * Fade functions
         * volume < 0 then destroy
         */

        public static void StopAll() {
            foreach (Group g in groups.Values) g.StopAll();
        }
        /// <summary>
        /// A negative volume makes each sound fade to zero and then destroy itself. A negative
        /// duration starts no fade.
        /// </summary>
        public static void FadeAll(float duration, float volume) {
            foreach (Group g in groups.Values) g.FadeAll(duration, volume);
        }

        /*
         * Unity callbacks
         */

        void Awake() {
            // Registers this object as the instance and keeps it alive across scene loads, so
            // per-frame updates continue after a scene change.
            MonoBehaviourSingleton<AudioController>.Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        void LateUpdate() {
            // Only the registered instance drives updates, so a duplicate controller does not
            // update sounds twice in one frame.
            if (this != MonoBehaviourSingleton<AudioController>.Instance) return;
            UpdateListener();
            foreach (Group g in groups.Values) g.Update();
        }

        /*
         * Sound.Update callback
         */

        struct FadeInfo {
            public bool active;
            public bool self_destruct;
            public float time_start;
            public float duration;
            public float volume_start;
            public float volume_end;
            /// <summary>
            /// A negative duration leaves the fade inactive. A negative end volume marks the fade
            /// as self-destructing, and both volumes are clamped to 0..1. So a fade to -1 lowers
            /// the volume to 0 and then asks for destruction.
            /// </summary>
            public void Init(
                float volume_start,
                float volume_end,
                float duration
            ) {
                this.active = duration >= 0;
                this.self_destruct = volume_end < 0;
                this.time_start = Time.time;
                this.duration = Mathf.Abs(duration);
                this.volume_start = Mathf.Clamp01(volume_start);
                this.volume_end = Mathf.Clamp01(volume_end);
            }
            /// <summary>
            /// Returns false only when a self-destructing fade has finished. Example: start 1, end
            /// 0.25, duration 2, read 0.5 s later: t is 0.25, so the volume becomes 1 - 0.75 × 0.25
            /// = 0.8125.
            /// </summary>
            public bool Update(ref float volume) {
                if (!active) {
                    return true;
                }
                // A zero duration skips the interpolation and ends the fade at once, leaving the
                // volume unchanged.
                if (duration > float.Epsilon) {
                    float t = Mathf.Clamp01((
                        Time.time - time_start
                    ) / duration);
                    volume = Mathf.Lerp(volume_start, volume_end, t);
                    if (t < 1) {
                        return true;
                    }
                }
                active = false;
                return !self_destruct;
            }
        }

        /// <summary>
        /// Wraps one AudioSource, plus a fade and a volume that is scaled by its group. Every
        /// accessor tolerates a destroyed source.
        /// </summary>
        public class Sound {
            FadeInfo fade;
            internal Sound(Group group, AudioSource source, bool owns_obj) {
                this.group = group;
                this.source = source;
                this.owns_obj = owns_obj;
            }
            /// <summary>
            /// The fade starts from the current volume, and the arguments are reordered into
            /// FadeInfo.Init's order.
            /// </summary>
            public void Fade(float duration, float volume) {
                fade.Init(_volume, volume, duration);
            }
            float _volume = 1;
            public float volume {
                get { return _volume; }
                set { _volume = value; Update(); }
            }
            /// <summary>
            /// Duration of the fade run when the listener is lost. A negative value exempts this
            /// sound.
            /// </summary>
            public float unloadFade { get; set; }

            /// <summary>
            /// Example: a sound volume of 0.5 in a group at 0.8 sets the source volume to 0.4. If
            /// the finished fade was self-destructing, the source is destroyed instead.
            /// </summary>
            internal void Update() {
                if (!source) {
                    return;
                }
                if (fade.Update(ref _volume)) {
                    source.volume = _volume * group.volume;
                    source.mute = !group.enabled;
                } else {
                    Destroy();
                }
            }

            public AudioSource source { get; private set; }
            public Group group { get; private set; }
            public bool owns_obj { get; private set; }
            public void Destroy() {
                if (!source) {
                    return;
                }
                // When this sound created its own object, the whole object is destroyed. On a
                // caller's object only the AudioSource component is removed.
                if (owns_obj) {
                    UnityEngine.Object.Destroy(source.gameObject);
                } else {
                    UnityEngine.Object.Destroy(source);
                }
                source = null;
            }

            public string name {
                get {
                    return source && source.clip ? source.clip.name : null;
                }
            }
            public AudioClip clip {
                get { return source ? source.clip : null; }
            }
            public bool loop {
                get { return source && source.loop; }
                set { if (source) source.loop = value; }
            }
            public float pitch {
                get { return source ? source.pitch : 0; }
                set { if (source) source.pitch = value; }
            }
            public float time {
                get { return source ? source.time : 0; }
                set { if (source) source.time = value; }
            }
            public float length {
                get { return source && source.clip ? source.clip.length : 0; }
            }
            public bool isPlaying {
                get { return source && source.isPlaying; }
            }
            /// <summary>
            /// Paused means not playing, so a sound that has stopped also reads as paused.
            /// </summary>
            public bool paused {
                get {
                    return source ? !source.isPlaying : true;
                }
                set {
                    if (!source) return;
                    if (value == !source.isPlaying) return;
                    if (value) {
                        source.Pause();
                        // A paused source at sample 0 would count as stopped and be removed on the
                        // next group update. Moving it to sample 1 keeps it alive so it can be
                        // unpaused.
                        if (source.timeSamples == 0) { // unplayed
                            source.timeSamples = 1; // hack for unpause
                        }
                    } else {
                        source.UnPause();
                    }
                }
            }

            /// <summary>
            /// Lets a Sound be tested like a bool. It is false for null and for sounds that have
            /// stopped.
            /// </summary>
            public static implicit operator bool(Sound sound) {
                return sound != null && !sound.stopped;
            }

            /// <summary>
            /// &amp;&amp; binds tighter than ||, so a source that is not playing counts as stopped
            /// only when its position is sample 0. A paused source at a later position does not.
            /// </summary>
            public bool stopped {
                get {
                    return source == null
                        || source.clip == null
                        || source.isPlaying == false
                        && source.timeSamples == 0;
                }
            }

        }

        /// <summary>
        /// A named set of sounds that share a volume, an enabled flag, a fade, and a default mixer
        /// group of the same name.
        /// </summary>
        public class Group {
            FadeInfo fade;
            internal Group(string name) {
                this.name = name;
                mixer_group = MageAudioMixer.GetGroup(name);
            }
            public void Fade(float duration, float volume) {
                fade.Init(_volume, volume, duration);
            }
            public string name { get; private set; }
            public AudioMixerGroup mixer_group { get; private set; }
            float _volume = 1;
            public float volume {
                get { return _volume; }
                set { _volume = value; Update(); }
            }
            bool _enabled = true;
            public bool enabled {
                get { return _enabled; }
                set { _enabled = value; Update(); }
            }
            /// <summary>
            /// Lazily yields only the sounds that have not stopped.
            /// </summary>
            public IEnumerable<Sound> sounds {
                get {
                    for (int i = 0; i < _sounds.Count; i++) {
                        if (_sounds[i].stopped) continue;
                        yield return _sounds[i];
                    }
                }
            }
            List<Sound> _sounds = new List<Sound>();
            public int SoundsCount {
                get { return _sounds.Count; }
            }
            internal void Update() {
                // The result is ignored, so a group fade to a negative volume ends at 0 without
                // destroying anything.
                fade.Update(ref _volume);
                // Walks backward so that RemoveAt does not shift entries that are still to be
                // visited.
                for (int j = _sounds.Count-1; j >= 0; j--) {
                    Sound sound = _sounds[j];
                    sound.Update();
                    if (sound.stopped) {
                        sound.Destroy();
                        _sounds.RemoveAt(j);
                    }
                }
            }
            public IEnumerable<Sound> Find(AudioClip clip) {
                for (int i = 0; i < _sounds.Count; i++) {
                    Sound s = _sounds[i];
                    if (!s.stopped && s.clip == clip) {
                        yield return s;
                    }
                }
            }
            public IEnumerable<Sound> Find(string clip_name) {
                for (int i = 0; i < _sounds.Count; i++) {
                    Sound s = _sounds[i];
                    if (!s.stopped && s.name == clip_name) {
                        yield return s;
                    }
                }
            }
            public Sound Play(
                AudioClip clip,
                float speed = 1,
                bool loop = false
            ) {
                return Play(clip, null, 0, speed, loop);
            }
            /// <summary>
            /// Chooses 3D when an object is given and 2D otherwise.
            /// </summary>
            public Sound Play(
                GameObject gameObj,
                AudioClip clip,
                float speed = 1,
                bool loop = false
            ) {
                return Play(
                    clip, gameObj, gameObj ? 1 : 0, speed, loop
                );
            }
            public Sound Play(
                AudioClip clip,
                GameObject gameObj,
                float spatial, // 0=2D, 1=3D
                float speed = 1,
                bool loop = false
            ) {
                // Returns null for a missing clip, and also when no object is given and there is
                // no main camera.
                if (!clip) return null;
                AudioController instance
                    = MonoBehaviourSingleton<AudioController>.Instance;
                bool owns_gameObj = false;
                AudioSource source;
                string audioMixerGroupName;
                Sound sound;

                // create object if necessary
                if (!gameObj) {
                    // The new object sits at the camera's origin as its child, so it follows the
                    // camera.
                    Camera camera = Camera.main;
                    if (!camera) return null;
                    gameObj = new GameObject("Audio:"+clip.name);
                    gameObj.transform.parent = camera.transform;
                    gameObj.transform.localPosition = Vector3.zero;
                    owns_gameObj = true;
                }

                // setup attributes
                source = gameObj.AddComponent<AudioSource>();
                // A mixer group name set for this clip in AudioMixerGroupSettings overrides the
                // group's own mixer group.
                audioMixerGroupName
                    = AudioMixerGroupSettings.instance.GetAudioMixerGroupName(clip);
                source.outputAudioMixerGroup
                    = string.IsNullOrEmpty(audioMixerGroupName)
                    ? mixer_group
                    : MageAudioMixer.GetGroup(audioMixerGroupName);
                source.playOnAwake = false;
                source.spatialBlend = spatial;
                source.clip = clip;
                // A negative speed starts at the last sample, and the negative pitch then plays
                // the clip backward.
                source.timeSamples = speed >= 0 ? 0 : clip.samples-1;
                source.loop = loop;
                source.pitch = speed;
                source.Play();

                // add sound to group
                sound = new Sound(this, source, owns_gameObj);
                _sounds.Add(sound);
                // Applies the group volume and the mute state before the first LateUpdate.
                sound.Update();

                return sound;
            }
            /// <summary>
            /// Destroys at once and clears the list, with no fade.
            /// </summary>
            public void StopAll() {
                for (int i = 0; i < _sounds.Count; i++) {
                    _sounds[i].Destroy();
                }
                _sounds.Clear();
            }
            public void FadeAll(float duration, float volume) {
                for (int i = 0; i < _sounds.Count; i++) {
                    _sounds[i].Fade(duration, volume);
                }
            }
        }

    }
}
