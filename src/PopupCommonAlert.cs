/*
 * One-button alert. Create opens it through PopupManager, and SetInfo stores a text id and an
 * optional callback. OK, back and close all run the callback, if one was given, then remove the
 * popup.
 */
using UnityEngine;

public class PopupCommonAlert : UIFullScreenPopup
{
    public delegate void Callback();

    [SerializeField]
    private AceLabelParser _lpContent;

    private Callback _callback;

    public static void Create(string code, Callback callback = null, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupCommonAlert", isAccumulate, hasDimmedLayer, (goPopup) =>
        {
            PopupCommonAlert popup = goPopup.GetComponent<PopupCommonAlert>();
            popup.SetInfo(code, callback);
        });
    }

    public void SetInfo(string code, Callback callback)
    {
        _lpContent.Id = code;

        _callback = callback;
    }

    public void OnClickedOK()
    {
        if (_callback != null)
        {
            // The callback runs before RemovePopup, so it executes while this popup is still open.
            _callback();
        }

        PopupManager.Instance.RemovePopup();
    }

    public override void OnBackBtnClick()
    {
        OnClickedOK();
    }

    public override void OnClickClose()
    {
        OnClickedOK();
    }

    // Use this for initialization
    void Awake()
    {
    }
}
