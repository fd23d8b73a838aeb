/*
 * Language picker. SetInfo switches on the toggle that matches the current language code. Closing
 * maps the first switched-on toggle back to a SystemLanguage. Only when SaveLanguage returns true
 * is an auth refresh sent, after which the lobby is reloaded; otherwise the popup just closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupLanguages : UIFullScreenPopup
{
    [SerializeField]
    private List<UIToggle> _listToggleLang = new List<UIToggle>();

    public static void Create(bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupLanguages", isAccumulate, hasDimmedLayer, (goPopup) =>
        {
            PopupLanguages popup = goPopup.GetComponent<PopupLanguages>();
            popup.SetInfo();
        });
    }

    public void SetInfo()
    {
        string currentLangType = LanguageManager.Instance.GetCurrentLangType();

        Debug.LogError(currentLangType);
            
        switch (currentLangType)
        {
            case "EN":
                {
                    _listToggleLang[0].value = true;
                    break;
                }
            case "ES":
                {
                    _listToggleLang[1].value = true;
                    break;
                }
            case "KO":
                {
                    _listToggleLang[2].value = true;
                    break;
                }
            case "TW":
                {
                    _listToggleLang[3].value = true;
                    break;
                }
            case "JA":
                {
                    _listToggleLang[4].value = true;
                    break;
                }
            // An unknown code switches nothing on here.
            default:
                break;
        }
    }

    public override void OnClickClose()
    {
        // English is kept when no toggle is on.
        SystemLanguage language = SystemLanguage.English;

        // Toggles are checked in list order, and the first one switched on wins.
        if (_listToggleLang[0].value)
        {
            language = SystemLanguage.English;
        }
        else if (_listToggleLang[1].value)
        {
            language = SystemLanguage.Spanish;
        }
        else if (_listToggleLang[2].value)
        {
            language = SystemLanguage.Korean;
        }
        else if (_listToggleLang[3].value)
        {
            language = SystemLanguage.ChineseSimplified;
        }
        else if (_listToggleLang[4].value)
        {
            language = SystemLanguage.Japanese;
        }

        if (LanguageManager.Instance.SaveLanguage(language))
        {
            StartCoroutine(PelveVioCMD.Instance.Authenticate_Refresh(FirebaseManager.Instance.ResultUid, FirebaseManager.Instance.Did, ProcessAuthRefresh));
        }
        else
        {
            PopupManager.Instance.RemovePopup();
        }
    }

    public void ProcessAuthRefresh(LitJson.JsonData data)
    {
        FirebaseManager.Instance.SetAuthInfo(data);

        // The lobby load is started before this popup is removed.
        LevelManager.Instance.LoadLevel(LevelManager.SCENE.LOBBY);
        PopupManager.Instance.RemovePopup();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
