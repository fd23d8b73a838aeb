/*
 * Create asks PopupManager for the popup named PopupNotice and calls SetInfo on its PopupPostbox
 * component; SetInfo, Start and Update have empty bodies.
 */
using UnityEngine;
using LitJson;

public class PopupPostbox : UIFullScreenPopup
{
	public static void Create(bool isAccumulate = false, bool hasDimmedLayer = true)
	{
		PopupManager.Instance.CreatePopup("PopupNotice", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
			PopupPostbox popup = goPopup.GetComponent<PopupPostbox>();
			popup.SetInfo();
		});
	}

	public void SetInfo()
    {
    }
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
