/*
 * A toggle button for background music that is shared across scenes. The first instance to start
 * loads an audio prefab from Resources, keeps it across scene loads and stores its AudioSource in
 * a static field, so later instances reuse it. The on/off mode is saved in PlayerPrefs under the
 * clip name and shown through the widget texture. On the first start, music plays, possibly after
 * a delay, if the mode is on. Touching the button toggles between pause and play, and restarts the
 * clip after a long pause.
 */
using UnityEngine;
using System;
using FullInspector;
using Mage;

[DisallowMultipleComponent]
public class AudioModeButton : ButtonWidget {

	/// <summary>
	/// These static fields are shared by every instance and outlive scene changes along with the
	/// preserved audio object.
	/// </summary>
	static AudioSource _audio = null;
	static bool isFirstRun = true;
	static DateTime _startTime = DateTime.Now;
	int _mode = 1;
	[InspectorDivider]
	[InspectorCategory("Action")]
	public Texture2D off;

	[InspectorCategory("Action")]
	public Texture2D on;

	[InspectorCategory("Action")]
	public string uriAudioObject;


	[InspectorComment("Время в сек. через которое запускается музыка при первом старте сцены")]
	[InspectorCategory("Action")]
	public float delayStartAudio = 0.5f;

	[InspectorCategory("Action")]
	public float pauseTimeWait = 15;

	Renderer _widgetRenderer;

	#region Защита от нажатия на виджет
	protected override bool DoBreakTouch ()
	{
		return AppState.instance.isShowUIView || AppState.instance.lockWidgets;
	}
	#endregion

	bool PreparedAudio
	{
		get{
			if (_audio==null || _widgetRenderer==null) {
				return false;
			}
			if (_audio.clip==null) {
				return false;
			}
			if (string.IsNullOrEmpty(_audio.clip.name)) {
				return false;
			} 
			return true;
		}
	}

	protected override void DoTouch ()
	{
		// Mode flips between 1 and 0 before the readiness check, so a touch with unprepared audio
		// still changes the in-memory mode.
		_mode = (_mode+1)%2;
		if (!PreparedAudio) {
			return;
		}

		if (_mode==1) {
			_widgetRenderer.material.mainTexture = on;
		} else {
			_widgetRenderer.material.mainTexture = off;
		}
		PlayerPrefs.SetInt(_audio.clip.name,_mode);
		PlayerPrefs.Save();

		if (_mode == 1) {
			// With pauseTimeWait 15, a pause made 20 seconds ago makes Stop and then Play restart
			// the clip from the beginning, while a pause made 10 seconds ago resumes it.
			if (pauseTimeWait<(DateTime.Now-_startTime).TotalSeconds) {
				_audio.Stop();
			}
			_audio.Play();
		} else {
			_audio.Pause();
			_startTime = DateTime.Now;
		}
	}

	protected override void DoStart ()
	{
		base.DoStart ();

		_widgetRenderer = widgetSettings.widget.GetComponent<Renderer>();

		if (_audio==null) 
		{
			GameObject go = Resources.Load(uriAudioObject) as GameObject;
			if(go!=null)
			{
				string nameAct = AppConfig.prefixFVTAutoObject+go.name;
				go = Instantiate (go);
				go.name = nameAct;
				DontDestroyOnLoad (go);
				_audio = go.GetComponent<AudioSource>();
			}
		}

		if(!PreparedAudio){
			return;
		}

		// Defaults to 1 (on) when no value has been saved for this clip.
		_mode = PlayerPrefs.GetInt(_audio.clip.name,1);
		if (_mode==1) {
			_widgetRenderer.material.mainTexture = on;
		} else {
			_widgetRenderer.material.mainTexture = off;
		}
		if (isFirstRun) {
			_startTime = DateTime.Now;
			isFirstRun = false;
			if (_mode == 1) {
				if (delayStartAudio>0.01f) {
					StartCoroutine(MgCoroutineHelper.WaitThenCallback(delayStartAudio,()=>{
						_audio.Play();
					}));
				} else {
					_audio.Play();
				}
			} 
		} 
	}
}
