/*
 * Runs a logo that starts hidden and unclickable. After one second it shows its renderers, fires
 * the Animator's Start trigger, plays its sound and enables its collider; a press sends Stop and
 * silences the sound. When layer 0 reaches the End state, Update starts a coroutine that waits one
 * second and loads the main scene through AppState. _thisAnimator also serves as the state flag:
 * it is null before the start and again once loading begins, and Update and both coroutines check
 * it.
 */
using UnityEngine;
using System.Collections;
using Beldero;

[DisallowMultipleComponent]
[RequireComponent(typeof(Animator))]
public class WowLogoController : MonoBehaviour
{
    private const string animStateEnd = "End";
    private const string animStop = "Stop";
    private const string animStart = "Start";

    private Animator _thisAnimator;
    private AudioSource _thisSound;
    private Collider _thisCollader;
    private Renderer[] _renderers;
    private TextMesh _errorMessage;

    private IEnumerator AsyncStartAnim()
    {
        // A non-null animator means the start has already run, so a second call does nothing.
        if (_thisAnimator != null)
            yield break;

        yield return new WaitForSeconds(1f);

        _thisAnimator = GetComponent<Animator>();
        _thisSound = GetComponent<AudioSource>();

        if (_renderers != null)
        {
            for (int i = 0; i < _renderers.Length; ++i)
                _renderers[i].enabled = true;
        }

        if (_thisAnimator != null)
            _thisAnimator.SetTrigger(animStart);
        if (_thisSound != null)
            _thisSound.Play();
        if (_thisCollader != null)
            _thisCollader.enabled = true;
    }

    private IEnumerator AsyncLoadLevel()
    {
        if (_thisAnimator == null)
            yield break;
        // cache is class field, U3D native code
        _thisAnimator = null;

        AppState appState = AppState.instance;
        yield return new WaitForSeconds(1f);
        appState.LoadScene(AppSettings.instance.scene.mainIndex);
    }

    void Awake()
    {
        var nullCheck = InputMT.mousePosition;

        _thisAnimator = null;
        _errorMessage = null;
        _thisCollader = GetComponent<Collider>();
        if (_thisCollader != null)
            _thisCollader.enabled = false;

        // Child renderers stay hidden until AsyncStartAnim enables this same cached array.
        _renderers = GetComponentsInChildren<Renderer>();
        if (_renderers != null)
        {
            for (int i = 0; i < _renderers.Length; ++i)
                _renderers[i].enabled = false;
        }

        GameObject errorMessageGO = GameObject.Find("errorMessage");
        if (errorMessageGO != null)
            _errorMessage = errorMessageGO.GetComponent<TextMesh>();

        StartCoroutine(AsyncStartAnim());
    }

    void OnMouseDownMT()
    {
      if (_thisAnimator != null)
        _thisAnimator.SetTrigger(animStop);
      if (_thisSound != null)
        _thisSound.Stop();
    }

    void Update()
    {
        if (_thisAnimator == null)
            return;

        if (_thisAnimator.GetCurrentAnimatorStateInfo(0).IsName(animStateEnd))
            StartCoroutine(AsyncLoadLevel());
    }
}
