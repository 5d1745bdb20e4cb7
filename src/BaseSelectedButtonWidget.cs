/*
 * Tints a renderer's material while it is pressed and runs DoAction when the press is released
 * over it. Mouse down sets the pressed flag and the selecting color. Leaving restores the base
 * color and clears the flag. Release calls TouchAction only if the flag is still set; TouchAction
 * plays a click, runs DoAction and restores the color. Init runs in Awake, or after
 * waitFrameBeforeInit through MgCoroutineHelper, and captures the material and its starting color.
 */
#region Imports
using UnityEngine;
#endregion

/// <summary>
/// Базовый класс для SelectedButtonWidget, производные должны переопределить DoAction.
/// </summary>
public class BaseSelectedButtonWidget : MonoBehaviour
{
    #region MonoBehaviour

    private Color _baseColor = Color.white;

    public Color selectingColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    public Renderer renderObject;

    private Material _mat = null;

    protected void SetSelectedState(bool isLeaveMouse)
    {
        _isLeaveMouse = isLeaveMouse;
        // Before Init has run, or without a renderer or a "_Color" property, only the flag
        // changes.
        if (_mat == null) return;
        if (!_mat.HasProperty("_Color")) return;

        if (isLeaveMouse)
        {
            _mat.SetColor("_Color", selectingColor);
        }
        else
        {
            _mat.SetColor("_Color", _baseColor);
        }
    }

    protected virtual void DoAction()  { }

    private void TouchAction()
    {
        MgAudioHelper.Click(1);
        DoAction();
        SetSelectedState(false);
    }

    private void Init()
    {
        if (renderObject == null) renderObject = GetComponent<Renderer>();
        if (renderObject != null)
        {
            // Renderer.material gives this renderer its own material instance, so the tint does
            // not reach other objects that share the asset.
            _mat = renderObject.material;
        }
        else
        {
            _mat = null;
        }
        if (_mat != null && _mat.HasProperty("_Color"))
        {
            _baseColor = _mat.GetColor("_Color");
        }
    }

    public int waitFrameBeforeInit = 0;

    protected virtual void Awake()
    {
        if (waitFrameBeforeInit <= 0)
        {
            Init();
        }
        else
        {
            StartCoroutine(MgCoroutineHelper.WaitThenCallback(waitFrameBeforeInit, delegate {
                Init();
            }));
        }
    }

    private bool _isLeaveMouse = false;
    private void OnMouseDownMT()
    {
        SetSelectedState(true);
    }

    private void OnMouseExitMT()
    {
        SetSelectedState(false);
    }

    private void OnMouseUpAsButtonMT()
    {
        if (_isLeaveMouse)
        {
            TouchAction();
        }
    }

    #endregion
}
