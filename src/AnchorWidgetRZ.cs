/*
 * Places an object against a screen corner, screen edge or screen centre, or next to another
 * widget, using the work camera and renderer bounds. Start defers ResizeWidget by
 * waitFrameToResize frames, and ResizeWidget runs _ResizeWidget only once, guarded by __isResize.
 * _ResizeWidget picks an aspect-ratio key, computes a world position from the anchor, adds a
 * per-aspect local offset, and can multiply local scale by a per-aspect coefficient.
 */
using UnityEngine;

using System.Collections.Generic;

using FullInspector;

public class AnchorWidgetRZ : BaseBehavior 
{	
	[System.Serializable]
	public enum AnchorType {None, TopLeft, TopMidle, TopRight, BottomLeft, BottomMidle, BottomRight, Center,LeftMidle, RightMidle,RelativeLeft, RelativeRight, RelativeBottom, RelativeTop}
	[InspectorOrder(1.1)]
	public GameObject relativeWidget;

	[HideInInspector]
	[SerializeField]
	private Dictionary<MageAppAspectRatio, Vector3> _offset;

	public bool applyScaleCoef = false;
	[SerializeField]
	[HideInInspector]
	private Dictionary<MageAppAspectRatio,Vector3> _scaleCoef;

	private Camera _workCamera;
	private bool __isResize;

	[ShowInInspector]
	[InspectorOrder(3)]
	public Dictionary<MageAppAspectRatio,Vector3> offset {
		get {
			if (_offset == null) {
				_offset = new Dictionary<MageAppAspectRatio, Vector3>();
				
			}
			if (!_offset.ContainsKey(MageAppAspectRatio.AspectOthers)) {
				_offset.Add(MageAppAspectRatio.AspectOthers, Vector3.zero);
			}
			return _offset;
		}
		set {
			_offset = value;
		}
	}

	[ShowInInspector]
	[InspectorOrder(3)]
	[InspectorShowIf("applyScaleCoef")]
	public Dictionary<MageAppAspectRatio,Vector3> scaleCoef {
		get {
			if (_scaleCoef == null) {
				_scaleCoef = new Dictionary<MageAppAspectRatio, Vector3>();
			}
			if (!_scaleCoef.ContainsKey(MageAppAspectRatio.AspectOthers)) {
				_scaleCoef.Add(MageAppAspectRatio.AspectOthers, Vector3.one);
			}
			return _scaleCoef;
		}
		set {
			_scaleCoef = value;
		}
	}

	[InspectorOrder(4)]		
	public Camera WorkCamera {
		get {
			if (_workCamera == null) {
				_workCamera = Camera.main;
			}
			return _workCamera;
		}
		private set {
			_workCamera = value;
		}
	}

	[InspectorOrder(1)]
	[InspectorTooltip("кол-во кадров ожидания перед изменением размера. Hеобходим для синхронизации с корректным значением камеры!")]
	public int waitFrameToResize = 1;

	[InspectorOrder(2)]
	public AnchorType anchor = AnchorType.TopRight;

	private void _ResizeWidget()
	{
		MageAppAspectRatio aspect = MgCommonUtils.GetAspectRatio(WorkCamera);
		// An aspect with no offset entry falls back to AspectOthers. Any camera aspect above 1.85
		// also uses AspectOthers, overriding a detected key; for example, 2.0 on an 18:9 screen.
		if (!offset.ContainsKey(aspect)) {
			aspect = MageAppAspectRatio.AspectOthers;
		}

		if (WorkCamera.aspect > 1.85f) {
			aspect = MageAppAspectRatio.AspectOthers;
		}
		
		Vector3 internalOffset = offset[aspect];

		Vector3 _position = transform.position;

		Vector3 relativePosition = Vector3.zero;

		AnchorWidget anchorWidget = null;

		Renderer rendererThis = GetComponent<Renderer>();
		Renderer rendererRelative = null;
		// An AnchorWidget on the relative widget is resized first, so the position read below
		// already reflects its own anchoring.
		if (relativeWidget)
		{
			anchorWidget = relativeWidget.GetComponent<AnchorWidget>();
			if (anchorWidget)
			{
				anchorWidget.ResizeWidget();
			}
			rendererRelative = relativeWidget.GetComponent<Renderer>();
			relativePosition = relativeWidget.transform.position;
		}

		// Without a renderer on this object the switch is skipped, and only the offset and scale
		// below are applied. The None anchor also leaves the position as it is.
		if (rendererThis)
		{		
			switch (anchor)
			{
			case AnchorWidgetRZ.AnchorType.TopLeft:
				{
					// Screen cases convert a screen pixel to world space and shift by half the
					// renderer bounds, so an edge rather than the centre touches the screen edge.
					// The z value is kept from the current position. For example, TopLeft with
					// bounds 2 by 1 puts the centre 1 right of and 0.5 below the mapped corner.
					Vector3 screenPosition = WorkCamera.ScreenToWorldPoint(Vector3.up * Screen.height);
					_position.x = screenPosition.x + 0.5f * rendererThis.bounds.size.x;
					_position.y = screenPosition.y - 0.5f * rendererThis.bounds.size.y;
				}		
				break;
			case AnchorWidgetRZ.AnchorType.TopMidle:
				{
					Vector3 screenPosition = WorkCamera.ScreenToWorldPoint(new Vector3(0.5f * Screen.width, Screen.height, 0));
					_position.x = screenPosition.x;
					_position.y = screenPosition.y - 0.5f * rendererThis.bounds.size.y;
				}
				break;
			case AnchorWidgetRZ.AnchorType.TopRight:
				{
					Vector3 screenPosition = WorkCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
					_position.x = screenPosition.x - 0.5f * rendererThis.bounds.size.x;
					_position.y = screenPosition.y - 0.5f * rendererThis.bounds.size.y;
				}
				break;
			case AnchorWidgetRZ.AnchorType.BottomLeft:
				{
					Vector3 screenPosition = WorkCamera.ScreenToWorldPoint(Vector3.zero);
					_position.x = screenPosition.x + 0.5f * rendererThis.bounds.size.x;
					_position.y = screenPosition.y + 0.5f * rendererThis.bounds.size.y;
				}
				break;
			case AnchorWidgetRZ.AnchorType.BottomMidle:
				{
					Vector3 screenPosition = WorkCamera.ScreenToWorldPoint(0.5f * Screen.width * Vector3.right);
					_position.x = screenPosition.x;
					_position.y = screenPosition.y + 0.5f * rendererThis.bounds.size.y;
				}
				break;
			case AnchorWidgetRZ.AnchorType.BottomRight:
				{
					Vector3 screenPosition = WorkCamera.ScreenToWorldPoint(Screen.width * Vector3.right);
					_position.x = screenPosition.x - 0.5f * rendererThis.bounds.size.x;
					_position.y = screenPosition.y + 0.5f * rendererThis.bounds.size.y;
				}
				break;
			case AnchorWidgetRZ.AnchorType.Center:
				{
					Vector3 screenPosition = WorkCamera.ScreenToWorldPoint(new Vector3(0.5f * Screen.width, 0.5f * Screen.height, 0));
					_position.x = screenPosition.x;
					_position.y = screenPosition.y;
				}
				break;
			case AnchorWidgetRZ.AnchorType.LeftMidle:
				{
					Vector3 screenPosition = WorkCamera.ScreenToWorldPoint(0.5f * Screen.height * Vector3.up);
					_position.x = screenPosition.x + 0.5f * rendererThis.bounds.size.x;
					_position.y = screenPosition.y ;
				}
				break;
			case AnchorWidgetRZ.AnchorType.RightMidle:
				{
					Vector3 screenPosition = WorkCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0.5f * Screen.height, 0));
					_position.x = screenPosition.x - 0.5f * rendererThis.bounds.size.x;
					_position.y = screenPosition.y;
				}
				break;
			case AnchorWidgetRZ.AnchorType.RelativeLeft:
				// Relative cases need both the widget and its renderer. The two centres are
				// separated by half the sum of the sizes, so the edges meet. For example, a
				// relative width of 2 and an own width of 1 give x = relative x + 1.5, which
				// places this widget to the right.
				if (relativeWidget && rendererRelative)
				{
					_position.x = relativePosition.x + 0.5f * (rendererRelative.bounds.size.x + rendererThis.bounds.size.x);
					_position.y = relativePosition.y;
				}
	
				break;
			case AnchorWidgetRZ.AnchorType.RelativeRight:
				if (relativeWidget && rendererRelative)
				{
					_position.x = relativePosition.x - 0.5f * (rendererRelative.bounds.size.x + rendererThis.bounds.size.x);
					_position.y = relativePosition.y;
				}

				break;

			case AnchorWidgetRZ.AnchorType.RelativeBottom:
				if (relativeWidget && rendererRelative)
				{
					_position.x = relativePosition.x;
					_position.y =  relativePosition.y- 0.5f * (rendererRelative.bounds.size.y + rendererThis.bounds.size.y);				
				}
				
				break;
			case AnchorWidgetRZ.AnchorType.RelativeTop:
				if (relativeWidget && rendererRelative)
				{
					_position.x = relativePosition.x;
					_position.y =  relativePosition.y + 0.5f * (rendererRelative.bounds.size.y + rendererThis.bounds.size.y);				
				}
				break;			
			}
			
			
		}

		
		transform.position = _position;
		// The offset is added in local space after the world position is set, so it is measured in
		// the parent's coordinates.
		transform.localPosition = transform.localPosition + internalOffset;
		if (applyScaleCoef) {
			// The aspect is looked up again without the 1.85 override, so scale uses the detected
			// key whenever the table has one. For example, localScale (2, 2, 1) with coef (0.5, 1,
			// 1) becomes (1, 2, 1).
			aspect = MgCommonUtils.GetAspectRatio(WorkCamera);
			if (!scaleCoef.ContainsKey(aspect)) {
				aspect = MageAppAspectRatio.AspectOthers;
			}
			
			
			Vector3 coef = scaleCoef[aspect];
			transform.localScale = Vector3.Scale(transform.localScale, coef);
		}

		// Setting this flag stops later ResizeWidget calls from reapplying the offset or
		// compounding the scale.
		__isResize = true;
	}
	
	public void ResizeWidget()
	{
		if (__isResize)
		{
			return;
		}
		_ResizeWidget();
	}

	void Start () {

		StartCoroutine(MgCoroutineHelper.WaitThenCallback(waitFrameToResize, ResizeWidget));
	}


}
