/*
 * Shows a server maintenance notice with its date and description; confirming or pressing back
 * quits the application.
 */
using UnityEngine;
using LitJson;

public class PopupServerMaintenance : UIFullScreenPopup
{
    /// <summary>
    /// Plain holder for the two texts; date is shown as given, while descr passes through
    /// AdjustLine.
    /// </summary>
    public class ServerMaintenanceInfo
    {
        public string date;
        public string descr;
    }

    private ServerMaintenanceInfo _serverMaintenanceInfo;

	[SerializeField] private UILabel _lbDate;
	[SerializeField] private UILabel _lbDescr;
	
	public static void Create(ServerMaintenanceInfo serverMaintenanceInfo, bool isAccumulate = false, bool hasDimmedLayer = true)
	{
		PopupManager.Instance.CreatePopup("PopupServerMaintenance", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
			PopupServerMaintenance popup = goPopup.GetComponent<PopupServerMaintenance>();
			popup.SetInfo(serverMaintenanceInfo);
		});
	}

	public void SetInfo(ServerMaintenanceInfo serverMaintenanceInfo)
    {
        _serverMaintenanceInfo = serverMaintenanceInfo;

        _lbDate.text = _serverMaintenanceInfo.date;
        _lbDescr.text = AceUtil.Instance.AdjustLine(_serverMaintenanceInfo.descr);
    }

    public void OnClickOK()
    {
        AceUtil.Instance.Quit();
    }

    /// <summary>
    /// Back does the same as OK, so this popup can't be dismissed without quitting.
    /// </summary>
    public override void OnBackBtnClick()
    {
        OnClickOK();
    }
}
