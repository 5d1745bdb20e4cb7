/*
 * Full-screen fade. Run starts a fade on one persistent "_auto_ScreenFader" object: a quad in
 * front of the main camera, sized to cover its view, whose colour (AppSettings effect.fading)
 * takes the fade's alpha each frame. In fades from covered to clear, Out from clear to covered;
 * InContinued and OutContinued start from the alpha reached so far. While a fade runs the
 * FadingView bit is set in AppState.uiViewMode; the renderer is off while the screen is clear.
 */
using Mage.Effects;
using UnityEngine;

public class MgScreenFaderController : MonoBehaviour
{
	private static MgScreenFaderController _instance;

	private MeshRenderer _renderer;
	private Color _color = Color.black;
	private float _from;
	private float _to;
	private float _time;
	private float _elapsed;
	private bool _running;
	private int _startFrame;

	public float alpha { get; private set; }

	public bool isFading { get { return _running; } }

	public static MgScreenFaderController instance { get { return _instance; } }

	public static void Run(MageAppFadingMode mode, float time)
	{
		if (_instance == null) {
			var go = new GameObject(AppConfig.prefixAutoObject + "ScreenFader");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<MgScreenFaderController>();
		}
		_instance.StartFade(mode, time);
	}

	private void Awake()
	{
		var mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(0.5f, -0.5f, 0f) };
		mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
		_renderer = gameObject.AddComponent<MeshRenderer>();
		_renderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
		var settings = AppSettings.instance;
		if (settings != null && settings.effect != null && settings.effect.fading != null) {
			_color = settings.effect.fading.color;
		}
		Apply();
	}

	private void StartFade(MageAppFadingMode mode, float time)
	{
		bool fadeIn = mode == MageAppFadingMode.In || mode == MageAppFadingMode.InContinued;
		bool continued = mode == MageAppFadingMode.InContinued || mode == MageAppFadingMode.OutContinued;
		_from = continued ? alpha : (fadeIn ? 1f : 0f);
		_to = fadeIn ? 0f : 1f;
		_time = Mathf.Max(0f, time);
		_elapsed = 0f;
		_running = true;
		_startFrame = Time.frameCount;
		if (GlobalSingletonBehaviour<AppState>.isInstantiated) {
			AppState.instance.uiViewMode |= MageAppUIViewMode.FadingView;
		}
		Step(0f);
	}

	private void Update()
	{
		if (_running && Time.frameCount != _startFrame) {
			Step(Time.deltaTime);
		}
	}

	private void LateUpdate()
	{
		Cover(Camera.main);
	}

	private void Step(float deltaTime)
	{
		_elapsed += deltaTime;
		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		alpha = Mathf.Lerp(_from, _to, t);
		if (t >= 1f) {
			_running = false;
			if (GlobalSingletonBehaviour<AppState>.isInstantiated) {
				AppState.instance.uiViewMode &= ~MageAppUIViewMode.FadingView;
			}
		}
		Apply();
	}

	private void Apply()
	{
		if (_renderer == null) {
			return;
		}
		_renderer.enabled = alpha > 0f;
		_renderer.sharedMaterial.color = new Color(_color.r, _color.g, _color.b, _color.a * alpha);
		Cover(Camera.main);
	}

	// Places the quad just beyond the camera's near plane, facing it, and scales it to the view.
	private void Cover(Camera cam)
	{
		if (cam == null) {
			return;
		}
		float distance = cam.nearClipPlane + 0.01f;
		float height = cam.orthographic ? 2f * cam.orthographicSize : 2f * distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		transform.position = cam.transform.position + cam.transform.forward * distance;
		transform.rotation = cam.transform.rotation;
		transform.localScale = new Vector3(height * cam.aspect, height, 1f);
	}
}
