/*
 * Edits the decision time kept under the key decision_time_01, one step per button press, and
 * saves after every change.
 */
using UnityEngine;
using LitJson;

public class PopupSetting : UIPopup
{
	[SerializeField] private UILabel _lbTime;

	private int _time;
	
	public static void Create(bool isAccumulate = false, bool hasDimmedLayer = true)
	{
		PopupManager.Instance.CreatePopup("PopupSetting", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
			PopupSetting popup = goPopup.GetComponent<PopupSetting>();
			popup.SetInfo();
		});
	}
	
	public void SetInfo()
	{    
		_time = PlayerPrefManager.Instance.GetIntForKey("decision_time_01");
		_lbTime.text = _time + string.Empty;
    }

	public void OnClickTimerMinus()
	{
        // Never goes below 3: pressing minus at 3 keeps 3.
        _time = _time > 3 ? _time - 1 : 3;
        _lbTime.text = _time + string.Empty;
		PlayerPrefManager.Instance.SetIntForKey("decision_time_01", _time);
	}

	public void OnClickTimerPlus()
	{
		// Capped at 30, so a stored 40 drops straight to 30 on plus, while minus only takes one
		// off and gives 39.
		_time = _time < 30 ? _time + 1 : 30;
        _lbTime.text = _time + string.Empty;
		PlayerPrefManager.Instance.SetIntForKey("decision_time_01", _time);
    }

	void Start()
	{
	}
	
	void Update()
	{
	}
}
