/*
 * Shows an error text. On OK, it returns to the init scene: a coroutine waits half a second,
 * disconnects the network manager and loads the INIT scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupError : UIFullScreenPopup
{
	[SerializeField]
    private UILabel _lbContent;

    public static void Create(string strContent, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupError", isAccumulate, hasDimmedLayer, (goPopup) =>
        {
            PopupError popup = goPopup.GetComponent<PopupError>();
            popup.SetInfo(strContent);
        });
    }

	public void SetInfo(string strContent)
	{
        _lbContent.text = strContent;
	}

    public void OnClickOK()
    {
        LoadScene();
    }

    public void LoadScene()
    {
        StartCoroutine(LoadInitScene());
    }

    public IEnumerator LoadInitScene()
    {
        // WaitForSeconds runs on scaled time, so this delay lengthens when Time.timeScale is below
        // 1.
        yield return new WaitForSeconds(0.5f);

        CNetworkManager.Instance.Disconnect();

        LevelManager.Instance.LoadLevel(LevelManager.SCENE.INIT);
    }

    // Use this for initialization
    void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
