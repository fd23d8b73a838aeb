/*
 * Two-button confirm popup. Create opens it, and SetInfo stores a text id with OK and cancel
 * callbacks. OK runs the OK callback, while cancel, back and close all run the cancel callback.
 * Either path then removes the popup, and a null callback is simply skipped.
 */
using UnityEngine;

public class PopupCommonConfirm : UIFullScreenPopup
{
    public delegate void Callback();

    [SerializeField]
    private AceLabelParser _lpContent;

    private Callback _okCallback;
    private Callback _cancelCallback;

    /// <summary>
    /// okCallback has no default but may still be null; OnClickedOK checks for that.
    /// </summary>
    public static void Create(string code, Callback okCallback, Callback cancelCallback = null, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupCommonConfirm", isAccumulate, hasDimmedLayer, (goPopup) =>
        {
            PopupCommonConfirm popup = goPopup.GetComponent<PopupCommonConfirm>();
            popup.SetInfo(code, okCallback, cancelCallback);
        });
    }

    public void SetInfo(string code, Callback okCallback, Callback cancelCallback)
    {
        _lpContent.Id = code;

        _okCallback = okCallback;
        _cancelCallback = cancelCallback;
    }

    public void OnClickedOK()
    {
        if (_okCallback != null)
        {
            _okCallback();
        }

        PopupManager.Instance.RemovePopup();
    }

    public void OnClickedCancel()
    {
        if (_cancelCallback != null)
        {
            _cancelCallback();
        }

        PopupManager.Instance.RemovePopup();
    }

    public override void OnBackBtnClick()
    {
        OnClickedCancel();
    }

    public override void OnClickClose()
    {
        OnClickedCancel();
    }
}
