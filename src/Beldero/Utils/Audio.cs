/*
 * Thin wrapper over AudioController that maps three named groups (sound effects, voice, music) to
 * volume properties and plays, finds or stops sounds by clip or by name. PlaySound by name loads
 * the clip from Resources under Sounds/ and feeds the clip overload, which picks a group, converts
 * a duration into a playback speed, and then applies start time and volume to the returned sound.
 */
using UnityEngine;

namespace Beldero.Utils
{

    public static class Audio
    {
        /// <summary>
        /// Public mutable fields, so reassigning them redirects the volume properties and the
        /// default group used by PlaySound.
        /// </summary>
        public static string GroupName_Sound = "sfx";
        public static string GroupName_Voice = "voice_main";
        public static string GroupName_Music = "music";

        public static float SoundVolume
        {
            get
            {
                return AudioController.GetGroup(GroupName_Sound).volume;
            }
            set
            {
                AudioController.GetGroup(GroupName_Sound).volume = value;
            }
        }
        public static float VoiceVolume
        {
            get
            {
                return AudioController.GetGroup(GroupName_Voice).volume;
            }
            set
            {
                AudioController.GetGroup(GroupName_Voice).volume = value;
            }
        }
        public static float MusicVolume
        {
            get
            {
                return AudioController.GetGroup(GroupName_Music).volume;
            }
            set
            {
                AudioController.GetGroup(GroupName_Music).volume = value;
            }
        }


        public static void AbortAllSounds ()
        {
            AudioController.StopAll ();
        }

        public static void AbortSound (AudioClip clip)
        {
            // Every sound matching the clip is destroyed, not just the first.
            foreach (var sound in AudioController.Find (clip))
                sound.Destroy ();
        }

        public static void AbortSound (string clip_name)
        {
            foreach (var sound in AudioController.Find (clip_name))
                sound.Destroy ();
        }

        public static AudioController.Sound FindSound (AudioClip clip)
        {
            // Only the first match is returned when several sounds use the clip.
            return CollectionsUtils.First<AudioController.Sound> (AudioController.Find (clip));
        }

        public static AudioController.Sound FindSound (string clip_name)
        {
            return CollectionsUtils.First<AudioController.Sound> (AudioController.Find (clip_name));
        }

        /// <summary>
        /// clip_path is relative to Resources/Sounds. A missing resource ends as null through the
        /// clip overload.
        /// </summary>
        public static AudioController.Sound PlaySound (string clip_path, float volume = 1, float speed = 1, bool speed_is_time = false, bool loop = false,
            float? time_start = null,
            string group_name = null
        )
        {
            return PlaySound(Resources.Load("Sounds/" + clip_path) as AudioClip, volume, speed, speed_is_time, loop, time_start, group_name);
        }

        public static AudioController.Sound PlaySound (AudioClip clip, float volume = 1, float speed = 1,
            bool speed_is_time = false, bool loop = false,
            float? time_start = null,
            string group_name = null
        )
        {
            // A null or destroyed clip yields null without contacting AudioController.
            if (!clip)
                return null;

            if (string.IsNullOrEmpty (group_name))
                group_name = GroupName_Sound;
            // Here speed is a target duration in seconds: a 4 s clip with speed 2 plays at rate 2
            // and lasts 2 s.
            if(speed_is_time)
                speed = clip.length / speed;

            var sound = AudioController.Play (group_name, clip, speed, loop);
            if (sound == null)
                return null;

            // Start time and volume are set on the returned sound only after Play succeeds. A null
            // result from AudioController is passed through as null.
            if (time_start.HasValue)
                sound.time = time_start.Value;
            sound.volume = volume;

            return sound;
        }

    }

}
