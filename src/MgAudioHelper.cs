/*
 * Plays UI sounds through Unity audio sources. Clicks share one cached source. It comes from a
 * caller's object, or from an object that is found or created by name and kept across scenes, with
 * the configured click clip loaded from Resources. ResetAudioClick drops the cache so that the
 * next click sets the source up again. Play sends any clip through a given object or through a new
 * one placed under the main camera, and can destroy that object once the clip has finished.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// Static
//------------------------------------------------------------------------------
public static class MgAudioHelper
{
   const string defAudioObjectName = "_auto_AudioClick";
   private static AudioSource _audioSourceClick;
   //--------------------------------------------
   private static bool _InitAudioClick(string audioObjectName = defAudioObjectName, string audioClip = "")
   {
      if (string.IsNullOrEmpty(audioClip))
      {
         // An empty clip path falls back to the click clip path from the UI settings.
         audioClip = AppSettings.instance.ui.uriClick;
      }
      GameObject obj = GameObject.Find(audioObjectName);
      // An existing object is reused with its own source and clip, so the clip argument only
      // matters when the object is created here.
      if(obj == null)
      {
         obj = new GameObject(audioObjectName, typeof(AudioSource));
         // DontDestroyOnLoad keeps the click object alive across scene loads, so later lookups by
         // name find it again.
         GameObject.DontDestroyOnLoad(obj);
         _audioSourceClick = obj.GetComponent<AudioSource>();
         _audioSourceClick.playOnAwake = false;
         _audioSourceClick.rolloffMode = AudioRolloffMode.Custom;
         _audioSourceClick.maxDistance = 1000000f;
         _audioSourceClick.clip = Resources.Load<AudioClip>(audioClip);
      }
      else
      {
         _audioSourceClick = obj.GetComponent<AudioSource>();
      }
      return _audioSourceClick != null;
   }
   //--------------------------------------------
   public static bool InitAudioClick(GameObject audioObject)
   {
      if (audioObject)
      {
         // A given object with no AudioSource leaves the cache null and the result false; no
         // default object is made in that case.
         _audioSourceClick = audioObject.GetComponent<AudioSource>();
      }
      else
      {
         _InitAudioClick();
      }
      return _audioSourceClick != null;
   }
   //--------------------------------------------
   public static void ResetAudioClick()
   {
      _audioSourceClick = null;
   }
   //--------------------------------------------
   public static void Click(float volume = 1f, GameObject audioObject = null)
   {
      bool initSource = true;
      // Unity's null check also catches a destroyed source, so the click source is set up again
      // after it is gone.
      if(!_audioSourceClick)
      {
         initSource = InitAudioClick(audioObject);
      }
      if(initSource)
      {  
        _audioSourceClick.volume = volume;
        _audioSourceClick.Play();
      }
   } 
   //--------------------------------------------
   public static AudioSource Play(AudioClip clip, float volume = 1f, bool loop = false, float speed = 1f, bool autoDestroy = true, GameObject audioObject = null, float maxDistance = 1000000f) 
   {
      if (clip == null)
      {
         return null;
      }
      if (!audioObject)
      {
         var cam = Camera.main;
         if (cam == null)
            return null;
         audioObject = new GameObject("_auto_audio_" + clip.name);
         audioObject.transform.parent = cam.transform;
         audioObject.transform.localPosition = Vector3.zero;
         audioObject.transform.localScale = Vector3.one;
         audioObject.transform.localRotation = Quaternion.identity;
      }
      var source = audioObject.GetComponent<AudioSource>();
      if (source == null)
      {
         // playOnAwake, rolloff and maxDistance are set only on a source added here; an existing
         // source keeps its own settings.
         audioObject.AddComponent<AudioSource>();
         source = audioObject.GetComponent<AudioSource>();
         source.playOnAwake = false;
         source.rolloffMode = AudioRolloffMode.Custom;
         source.maxDistance = maxDistance;
      }
      source.clip = clip;
      source.volume = volume;
      // Speed is applied as pitch, so play time is length divided by speed: a 2 s clip at speed 2
      // lasts 1 s and its object is destroyed after 1.2 s.
      var length = clip.length / speed;
      source.loop = loop;
      source.pitch = speed;
      if (autoDestroy)
      {
         // This also destroys a caller-supplied object, and with loop set the object is still
         // removed after one length.
         GameObject.Destroy(audioObject, length + 0.2f);
      }
      source.Play();
      return source;
   }
}
