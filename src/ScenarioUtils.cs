/*
 * Static helpers for scenario scripts: they keep animation speed and voice fade time in the
 * ScenarioPlayer float variable store and pass sound and animation playback on to the Audio and
 * Anim helpers, scaling non-time animation speeds by the stored AnimSpeed.
 */
using UnityEngine;
using Beldero;
using Beldero.Utils;

public static class ScenarioUtils {
	public static float AnimSpeed {
		// Defaults to 1 when unset, leaving speeds unchanged.
		get { return ScenarioPlayer.GetFloatVar("[animspeed]", 1); }
		set { ScenarioPlayer.SetFloatVar("[animspeed]", value); }
	}

	public static float VoiceFadeTime {
		get { return ScenarioPlayer.GetFloatVar("[voicefadetime]", 0.25f); }
		set { ScenarioPlayer.SetFloatVar("[voicefadetime]", value); }
	}

	public static AudioController.Sound PlaySound(string audio_path, float volume = 1, float speed = 1, bool speed_is_time = false, bool loop = false, float? time_start = null, string group_name = null) {
		return Audio.PlaySound(audio_path, volume, speed, speed_is_time, loop, time_start, group_name);
	}

	public static AudioController.Sound PlaySound(AudioClip audio_clip, float volume = 1, float speed = 1, bool speed_is_time = false, bool loop = false, float? time_start = null, string group_name = null) {
		return Audio.PlaySound(audio_clip, volume, speed, speed_is_time, loop, time_start, group_name);
	}
		
	public static AnimBasic PlayWithSound(GameObject obj, string anim_name, float anim_speed = 1, bool speed_is_time = false, WrapMode wrap_mode = WrapMode.Default, float sound_volume = 1, bool unhide = false, float? time_start = null) {
		// When speed_is_time is set, the value is a duration and stays unscaled; otherwise speed 2
		// with AnimSpeed 0.5 plays at 1.
		if (!speed_is_time) { anim_speed *= AnimSpeed; }
		var anim = Anim.PlayWithSound(obj, anim_name, anim_speed, speed_is_time, wrap_mode, sound_volume, time_start, true);
		// Nothing is unhidden if playback returned null.
		if (anim == null) { return null; }
		if (unhide) { ObjectUtils.EnableAllComponents(obj, true, false, true, true); }
		return anim;
	}
}
