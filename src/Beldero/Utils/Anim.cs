/*
 * Static helpers that drive an animation through AnimBasic, which wraps either a legacy Animation
 * or an Animator. SetAnimTime jumps to a position and applies it at once. PlayWithSound starts the
 * clip, then plays a sound loaded under the same name and stretched to the animation's duration.
 */
using UnityEngine;


using Beldero;

namespace Beldero.Utils
{
	public static class Anim
	{

		public static void SetAnimTime (GameObject obj, string anim_name, float time, bool is_normalized = true)
		{
			AnimBasic anim = AnimBasic.Create (obj, anim_name);
			if (anim == null)
				return;

			if (is_normalized) // use normalized time (0, 1)
				anim.normalizedTime = time;
			else // use seconds
				anim.time = time;
			
			//simply update anim
			anim.Update ();
		}

		public static AnimBasic PlayWithSound (GameObject obj, string anim_name, float anim_speed = 1,
			bool speed_is_time = false,
			WrapMode wrap_mode = WrapMode.Default,
			float sound_volume = 1,
			float? time_start = null,
			bool align_sound = true
		)
		{
			return PlayWithSound (out var sound, obj, anim_name, anim_speed, speed_is_time, wrap_mode, sound_volume, time_start, align_sound);
		}

		public static AnimBasic PlayWithSound (out AudioController.Sound sound, GameObject obj, string anim_name, float anim_speed = 1,
			bool speed_is_time = false,
			WrapMode wrap_mode = WrapMode.Default,
			float sound_volume = 1,
			float? time_start = null,
			bool align_sound = true
		)
		{
			sound = null;
			AnimBasic anim = AnimBasic.Create (obj, anim_name);
			if (anim == null)
				return null;

			anim.enabled = true;
			anim.wrapMode = wrap_mode;

			// With speed_is_time, anim_speed arrives as a duration in seconds and is inverted
			// here. Play multiplies it by the clip length, so a 2 s duration on a 3 s clip gives
			// speed 1.5.
			if (speed_is_time)
				anim_speed = 1 / anim_speed;

			anim.Play (anim_speed, speed_is_time);
			if (time_start.HasValue)
				anim.time = time_start.Value;

			float speed_ratio = 1;
			// speed_ratio holds the animation's playing time in seconds: the requested duration,
			// or length/speed (3 s at 1.5 gives 2 s). align_sound goes to Audio as its
			// speed_is_time flag, so the sound is stretched to that time.
			if (align_sound)
				speed_ratio = speed_is_time ? 1 / anim_speed : anim.length / anim_speed;
			sound = Audio.PlaySound (anim_name, sound_volume, speed_ratio, align_sound, wrap_mode == WrapMode.Loop);

			return anim;
		}

	}

}
