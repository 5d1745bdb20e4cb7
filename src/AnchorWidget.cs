/*
 * Places a renderer-bearing object against a corner, edge midpoint or centre of the work camera's
 * view, or flush beside another widget. It then adds a per-aspect offset and can multiply the
 * scale by a per-aspect coefficient. Start defaults rendererWidget to this object and, after
 * waitFrameToResize, calls ResizeWidget, which lays the widget out at most once per instance. When
 * relativeWidget has its own AnchorWidget, that widget is laid out first, so chains of dependent
 * widgets resolve in order. Both lookup tables fall back to AspectOthers when the current aspect
 * has no entry.
 */
using UnityEngine;
using FullInspector;
using Mage;
using System.Collections.Generic;
public class AnchorWidget : BaseBehavior<FullSerializerSerializer> {

    [InspectorOrder(1f)]
    [InspectorTooltip("кол-во кадров ожидания перед изменением размера. Hеобходим для синхронизации с корректным значением камеры!")]
    public int waitFrameToResize = 1;

    [System.Serializable]
    public enum AnchorType
    {
        /// <summary>
        /// None, and any value not matched in the switch, leaves the position unchanged, so only
        /// the offset and scale coefficient apply.
        /// </summary>
        None,
        TopLeft,
        TopMidle,
        TopRight,
        BottomLeft,
        BottomMidle,
        BottomRight,
        Center,
        LeftMidle,
        RightMidle,
        /// <summary>
        /// Relative values place this widget edge to edge with relativeWidget. RelativeLeft puts it
        /// on the relative widget's right side, RelativeRight on its left side, RelativeBottom
        /// below it and RelativeTop above it.
        /// </summary>
        RelativeLeft,
        RelativeRight,
        RelativeBottom,
        RelativeTop
    }

    [InspectorOrder(2f)]
    public AnchorType anchor = AnchorType.TopRight;
    /// <summary>
    /// Родительский виджет относительно которого будет произевден anchor
    /// </summary>
    [InspectorOrder(1.1)]
    public GameObject relativeWidget;

    /// <summary>
    /// Its Renderer bounds give the half-size used to inset the position from screen edges; Start
    /// replaces null with this object.
    /// </summary>
    [InspectorOrder(1.2)]
    public GameObject rendererWidget;

    [SerializeField]
    [HideInInspector]
    Dictionary<MageAppAspectRatio,Vector3> _offset;
    [ShowInInspector]
    [InspectorOrder(3f)]
    public Dictionary<MageAppAspectRatio,Vector3> offset
    {
        // Reading the table always guarantees an AspectOthers entry with zero offset, so the
        // fallback lookup in _ResizeWidget cannot miss.
        get{
            if(_offset==null){
                _offset = new Dictionary<MageAppAspectRatio, Vector3>();
            }
            if (!_offset.ContainsKey(MageAppAspectRatio.AspectOthers))
            {
                _offset.Add(MageAppAspectRatio.AspectOthers, Vector3.zero);
            }
            return _offset;
        }
        set{
            _offset = value;
        }
    }
    /// <summary>
    /// Корректировать ли размер относительно аспекта
    /// </summary>
    public bool applyScaleCoef = false;

    [SerializeField]
    [HideInInspector]
    Dictionary<MageAppAspectRatio,Vector3> _scaleCoef;
    [ShowInInspector]
    [InspectorOrder(3f)]
    [InspectorShowIf("applyScaleCoef")]
    public Dictionary<MageAppAspectRatio,Vector3> scaleCoef
    {
        // As with offset, the guaranteed AspectOthers entry is Vector3.one, which leaves the scale
        // unchanged when no aspect-specific entry exists.
        get{
            if(_scaleCoef==null){
                _scaleCoef = new Dictionary<MageAppAspectRatio, Vector3>();
            }
            if (!_scaleCoef.ContainsKey(MageAppAspectRatio.AspectOthers))
            {
                _scaleCoef.Add(MageAppAspectRatio.AspectOthers, Vector3.one);
            }
            return _scaleCoef;
        }
        set{
            _scaleCoef = value;
        }
    }

    Camera _workCamera;

    [InspectorOrder(4f)]
    public Camera WorkCamera
    {
        get
        {
            // Fetched lazily and cached. Unity's null comparison also treats a destroyed camera as
            // null, so the main camera is fetched again in that case.
            if (_workCamera == null)
            {
                _workCamera = Camera.main;
            }
            return _workCamera;
        }
        private set
        {
            _workCamera = value;
        }
    }

    void _ResizeWidget()
    {
        // The aspect category is replaced by AspectOthers when the offset table has no entry for
        // it.
        MageAppAspectRatio aspect = MgCommonUtils.GetAspectRatio(WorkCamera);

        if (!offset.ContainsKey(aspect))
        {
            aspect = MageAppAspectRatio.AspectOthers;
        }

        Vector3 internalOffset = offset[aspect];

        // Starts from the current world position, so z, and any axis a case does not set, is kept.
        Vector3 wrkPos = transform.position;
       
        Vector3 relativePos = Vector3.zero;
        AnchorWidget relativeAnchorWidget = null;

        Renderer wRenderer = rendererWidget.GetComponent<Renderer>();
        Renderer rRenderer = null;

        if(relativeWidget)
        {
            relativeAnchorWidget = relativeWidget.GetComponent<AnchorWidget>();
            if(relativeAnchorWidget)
            {
                // Lays out the relative widget first so its position is final; its own __isResize
                // guard makes this call a no-op if it has already run.
                relativeAnchorWidget.ResizeWidget();
            }
            rRenderer = relativeWidget.GetComponent<Renderer>();
            relativePos = relativeWidget.transform.position;
        }

        // Without a Renderer on rendererWidget, the anchor step is skipped and only the offset and
        // scale coefficient apply.
        if (wRenderer)
        {
            switch (anchor)
            {
                case AnchorType.BottomLeft:
                    // Screen point (0,0) is the bottom-left corner. Adding half the bounds moves
                    // the centre inward so the widget's edges touch the screen edges; for example,
                    // a corner at x -4 with width 2 gives x -3.
                    Vector3 leftCornerPos = WorkCamera.ScreenToWorldPoint(Vector3.zero);
                    wrkPos.x = leftCornerPos.x + 0.5f * wRenderer.bounds.size.x;
                    wrkPos.y = leftCornerPos.y + 0.5f * wRenderer.bounds.size.y;
                    break;
                case AnchorType.BottomMidle:
                    // Screen point (width/2, 0) is the bottom edge midpoint, so x is centred and
                    // only y is inset.
                    Vector3 bottomMidleCornerPos = WorkCamera.ScreenToWorldPoint(0.5f*Screen.width*Vector3.right);
                    wrkPos.x = bottomMidleCornerPos.x;
                    wrkPos.y = bottomMidleCornerPos.y + 0.5f * wRenderer.bounds.size.y;
                    break;
                case AnchorType.BottomRight:
                    Vector3 rightCornerPos = WorkCamera.ScreenToWorldPoint(Screen.width * Vector3.right);
                    wrkPos.x = rightCornerPos.x - 0.5f * wRenderer.bounds.size.x;
                    wrkPos.y = rightCornerPos.y + 0.5f * wRenderer.bounds.size.y;
                    break;
                case AnchorType.TopLeft:
                    // Screen point (0, height) is the top-left corner, so y is inset downward by
                    // half the height.
                    Vector3 topLeftCornerPos = WorkCamera.ScreenToWorldPoint(Screen.height * Vector3.up);
                    wrkPos.x = topLeftCornerPos.x + 0.5f * wRenderer.bounds.size.x;
                    wrkPos.y = topLeftCornerPos.y - 0.5f * wRenderer.bounds.size.y;
                    break;
                case AnchorType.TopMidle:
                    Vector3 topMidleCornerPos = WorkCamera.ScreenToWorldPoint(new Vector3(0.5f*Screen.width, Screen.height, 0));
                    wrkPos.x = topMidleCornerPos.x;
                    wrkPos.y = topMidleCornerPos.y - 0.5f * wRenderer.bounds.size.y;
                    break;
                case AnchorType.TopRight:
                    Vector3 topRightCornerPos = WorkCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
                    wrkPos.x = topRightCornerPos.x - 0.5f * wRenderer.bounds.size.x;
                    wrkPos.y = topRightCornerPos.y - 0.5f * wRenderer.bounds.size.y;
                    break;
                case AnchorType.Center:
                    Vector3 centerPos = WorkCamera.ScreenToWorldPoint(new Vector3(0.5f*Screen.width, 0.5f*Screen.height, 0));
                    wrkPos.x = centerPos.x;
                    wrkPos.y = centerPos.y;
                    break;
                case AnchorType.LeftMidle:
                    // Screen point (0, height/2) is the left edge midpoint.
                    Vector3 leftMidleCornerPos = WorkCamera.ScreenToWorldPoint(0.5f*Screen.height*Vector3.up);
                    wrkPos.x = leftMidleCornerPos.x + 0.5f * wRenderer.bounds.size.x;
                    wrkPos.y = leftMidleCornerPos.y;
                    break;
                case AnchorType.RightMidle:
                    Vector3 rightMidleCornerPos = WorkCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0.5f*Screen.height, 0));
                    wrkPos.x = rightMidleCornerPos.x - 0.5f * wRenderer.bounds.size.x;
                    wrkPos.y = rightMidleCornerPos.y;
                    break;
                case AnchorType.RelativeLeft:
                    if (!relativeWidget || !rRenderer)
                    {
                        break;
                    }
                    // The centres are separated by half of each width. For example, a relative
                    // widget at x 0 with width 2 and this widget with width 1 give x 1.5, so the
                    // edges touch.
                    wrkPos.x = relativePos.x + 0.5f * (rRenderer.bounds.size.x + wRenderer.bounds.size.x);
                    wrkPos.y = relativePos.y;
                    break;
                case AnchorType.RelativeRight:
                    if (!relativeWidget || !rRenderer)
                    {
                        break;
                    }
                    wrkPos.x = relativePos.x - 0.5f * (rRenderer.bounds.size.x + wRenderer.bounds.size.x);
                    wrkPos.y = relativePos.y;
                    break;
                case AnchorType.RelativeBottom:
                    if (!relativeWidget || !rRenderer)
                    {
                        break;
                    }
                    wrkPos.x = relativePos.x;
                    wrkPos.y = relativePos.y - 0.5f * (rRenderer.bounds.size.y + wRenderer.bounds.size.y);
                    break;
                case AnchorType.RelativeTop:
                    // Uses the same guard as the other relative cases, written as a positive
                    // condition: without the relative widget or its renderer, the position is left
                    // unchanged.
                    if (relativeWidget && rRenderer)
                    {
                        wrkPos.x = relativePos.x;
                        wrkPos.y = relativePos.y + 0.5f * (rRenderer.bounds.size.y + wRenderer.bounds.size.y);
                    }
                    break;
                default:
                    break;
            }
         }
         // The world position is set first and the offset is then added in local space, so offset
         // values are in the parent's units.
         transform.position = wrkPos;
         transform.localPosition += internalOffset;
        
        if (applyScaleCoef)
        {
            // The aspect is recomputed because the earlier variable may have been replaced by
            // AspectOthers for the offset table, while scaleCoef can have its own entries.
            aspect = MgCommonUtils.GetAspectRatio(WorkCamera);
            if (!scaleCoef.ContainsKey(aspect))
            {
                aspect = MageAppAspectRatio.AspectOthers;
            }
            Vector3 scl = scaleCoef[aspect];
            // Multiplies the current local scale component by component. __isResize is only ever
            // set to true, so later ResizeWidget calls never multiply it again.
            transform.localScale = Vector3.Scale(transform.localScale, scl);
        }
        __isResize = true;
    }

    bool __isResize;
    /// <summary>
    /// Public entry point, also called by widgets that use this one as their relativeWidget.
    /// </summary>
    public void ResizeWidget()
    {
        if (__isResize){
            return;
        }
        _ResizeWidget();
    }

    void Start()
    {
        if(rendererWidget == null){
            rendererWidget = gameObject;
        }
        // Layout is deferred by waitFrameToResize instead of running immediately in Start.
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(waitFrameToResize,ResizeWidget));
    }
}
