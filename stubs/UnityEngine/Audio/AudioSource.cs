// Stand-in for UnityEngine.AudioSource, AudioListener and AudioRolloffMode: a source plays its clip by time (advanced in
// StandInTick by the real frame time * pitch, as Unity audio ignores timeScale) until the clip's end unless it loops;
// Pause holds the position; playOnAwake starts it when enabled. Nothing is heard.
using UnityEngine.Audio;

namespace UnityEngine {
	public enum AudioRolloffMode { Logarithmic = 0, Custom = 2 }

	public sealed class AudioListener : Behaviour { }

	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public AudioMixerGroup outputAudioMixerGroup;
		public bool playOnAwake = true, loop, mute;
		public float volume = 1f, pitch = 1f, spatialBlend, maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
		bool playing, paused;
		float position;

		public bool isPlaying => playing;
		float length => clip != null ? clip.length : 0f;
		public float time { get => position; set => position = Mathf.Clamp(value, 0f, length); }
		public int timeSamples {
			get => clip != null ? (int)(position * clip.frequency) : 0;
			set => position = clip != null && clip.frequency > 0 ? Mathf.Clamp((float)value / clip.frequency, 0f, length) : 0f;
		}

		// From a stop or a pause it plays from the current position; a playing source starts over.
		public void Play() {
			if (clip == null) return;
			if (!enabled || !gameObject.activeInHierarchy) {
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (playing) position = 0f;
			if (pitch < 0 && position <= 0f) position = length;
			else if (pitch >= 0 && position >= length) position = 0f;
			playing = true;
			paused = false;
		}

		public void Stop() { playing = paused = false; position = 0f; }
		public void Pause() { if (playing) { playing = false; paused = true; } }
		public void UnPause() { if (paused) { paused = false; playing = true; } }

		void OnEnable() { if (playOnAwake) Play(); }
		void OnDisable() => Stop();

		internal override void StandInTick() {
			if (!playing || clip == null) return;
			float len = length;
			position += Time.unscaledDeltaTime * pitch;
			if (pitch > 0 && position >= len) {
				if (loop && len > 0) position %= len;
				else Stop();
			} else if (pitch < 0 && position <= 0f) {
				if (loop && len > 0) position = position % len + len;
				else Stop();
			}
		}
	}
}
