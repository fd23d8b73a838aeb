/*
 * Update prompt popup. It shows a line-adjusted description; OK opens the update URL and quits,
 * while Cancel just quits. The back button follows the mandatory flag, so a mandatory update
 * behaves like OK and an optional one like Cancel.
 */
using UnityEngine;

public class PopupUpdateInfo : UIPopup
{
    /// <summary>
    /// Data passed to Create. SetInfo must store it before any button or back handler runs, since
    /// all of them read it.
    /// </summary>
    public class UpdateInfo
    {
        public string descr;
        public string updateUrl;
        public bool mandatory;
    }

    [SerializeField]
    private UILabel _lbDescr;

    private UpdateInfo _updateInfo;

    public static void Create(UpdateInfo updateInfo, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupUpdateInfo", isAccumulate, hasDimmedLayer, (GameObject goPopup) =>
        {
            var popup = goPopup.GetComponent<PopupUpdateInfo>();
            popup.SetInfo(updateInfo);
        });
    }

    public void SetInfo(UpdateInfo updateInfo)
    {
        _updateInfo = updateInfo;
        _lbDescr.text = AceUtil.Instance.AdjustLine(_updateInfo.descr);
    }

    public void OnClickOK()
    {
        Application.OpenURL(_updateInfo.updateUrl);
        AceUtil.Instance.Quit();
    }

    public void OnClickCancel()
    {
        AceUtil.Instance.Quit();
    }

    public override void OnBackBtnClick()
    {
        if (_updateInfo.mandatory == true)
        {
            OnClickOK();
        }
        else
        {
            OnClickCancel();
        }
    }
}
