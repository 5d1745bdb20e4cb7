/*
 * Plays a logo Animation and, once it stops, waits one second and loads the main scene through
 * AppState. A static flag marks the first run. On later runs Awake stops the animation at once,
 * and the loader first unloads unused assets and forces a garbage collection.
 */
using UnityEngine;
using System.Collections;
using Beldero;

[RequireComponent(typeof(Animation))]
[DisallowMultipleComponent]
public class MageLogoController : MonoBehaviour {
	private static bool _isFirstRun = true;

	private bool _isLoadingLevel;
	private Animation _thisAnim;
	private TextMesh _errorMessage;

	private IEnumerator AsyncLoadLevel()
	{
		if(_isLoadingLevel)
			yield break;
		_isLoadingLevel = true;
		_thisAnim = null;

		if(_isFirstRun)
			_isFirstRun = false;
		else
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		// for c++ dispose
		yield return null;
		
		AppState appState = AppState.instance;
		
		yield return new WaitForSeconds(1f);
		
		appState.LoadScene(AppSettings.instance.scene.mainIndex);
	}
	void Awake()
	{
		_thisAnim = null;
		_errorMessage = null;

		_isLoadingLevel = false;
		
		_thisAnim = GetComponent<Animation>();
		
		GameObject errorMessageGO = GameObject.Find("errorMessage");
		if(errorMessageGO != null)
			_errorMessage = errorMessageGO.GetComponent<TextMesh>();
		
		if(!_isFirstRun && _thisAnim != null)
		{
			_thisAnim.Stop();
		}
	}

	void Update()
	{
		if(_isLoadingLevel)
			return;

		if(_thisAnim != null)
		{
			// isPlaying stays false after the animation ends, so only the _isLoadingLevel check
			// above stops a new coroutine from starting every frame.
			if(!_thisAnim.isPlaying)
				StartCoroutine(AsyncLoadLevel());
		}
	}
}
