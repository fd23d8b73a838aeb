/*
 * Runs the options screen. SetInfo fills the ID label, the build number, four toggles from saved
 * preferences and the language name, and SetLoginBtn styles the Google and Facebook buttons by the
 * last login method. The toggle handlers write each change back to PlayerPrefManager, and the link
 * handlers open help, terms, policy or an inquiry form. The account buttons either start a
 * provider login or, for a non-anonymous user, sign out and return to the title scene.
 */
using Firebase.Auth;
using UnityEngine;

public class PopupOption : UIFullScreenPopup
{
    [SerializeField]
    private UIToggle _toggleMusic;

    [SerializeField]
    private UIToggle _toggleSound;

    [SerializeField]
    private UIToggle _toggleNoti;

    [SerializeField]
    private UIToggle _toggleVib;

    [SerializeField]
    private UILabel _lbLang;

    [SerializeField]
    private UILabel _lbId;

    [SerializeField]
    private UILabel _lbBuildNum;

    [SerializeField]
    private UIButton _btnGoogle;

    [SerializeField]
    private AceLabelChangerParser _lcpGoogle;

    [SerializeField]
    private AceColorChanger _ccGoogle;

    [SerializeField]
    private UIButton _btnFacebook;

    [SerializeField]
    private AceLabelChangerParser _lcpFacebook;

    [SerializeField]
    private AceColorChanger _ccFacebook;

    public static void Create(bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupOption", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
            PopupOption popup = goPopup.GetComponent<PopupOption>();
            popup.SetInfo();
        });
    }

    public void SetInfo()
    {
        // The label's format string is filled with the user's FId; when that string is empty, the
        // label keeps its prefab text.
        string s = _lbId.GetComponent<AceLabelParser>().GetLabelFormat();
        if (s != string.Empty)
        {
            _lbId.text = string.Format(s, GameContext.Instance.FId);
        }

        _lbBuildNum.text = "1.0.0";

        _toggleMusic.value = PlayerPrefManager.Instance.GetBoolForKey("music_on");
        _toggleSound.value = PlayerPrefManager.Instance.GetBoolForKey("sound_on");
        _toggleNoti.value = PlayerPrefManager.Instance.GetBoolForKey("noti_on");
        _toggleVib.value = PlayerPrefManager.Instance.GetBoolForKey("vibration_on");
        _lbLang.text = DataParser.Instance.GetStringById("PopupLanguages_002");

        SetLoginBtn();
    }

    public void SetLoginBtn()
    {
        // An anonymous user may link either provider. A linked user keeps only its own provider's
        // button enabled, with label 1, and the other button is disabled and given color 1. Any
        // other method, such as NONE, leaves the buttons as they were.
        FirebaseManager.LOGIN_METHOD method = GameContext.Instance.LastLoginMethod;
        if (method == FirebaseManager.LOGIN_METHOD.ANONYMOUS_LOGIN)
        {
            _btnGoogle.isEnabled = true;
            _lcpGoogle.SetLabel(0);
            _ccGoogle.SetColor(0);

            _btnFacebook.isEnabled = true;
            _lcpFacebook.SetLabel(0);
            _ccFacebook.SetColor(0);
        }
        else if (method == FirebaseManager.LOGIN_METHOD.GOOGLE_LOGIN)
        {
            _btnGoogle.isEnabled = true;
            _lcpGoogle.SetLabel(1);
            _ccGoogle.SetColor(0);

            _btnFacebook.isEnabled = false;
            _lcpFacebook.SetLabel(0);
            _ccFacebook.SetColor(1);
        }
        else if (method == FirebaseManager.LOGIN_METHOD.FACEBOOK_LOGIN)
        {
            _btnGoogle.isEnabled = false;
            _lcpGoogle.SetLabel(0);
            _ccGoogle.SetColor(1);

            _btnFacebook.isEnabled = true;
            _lcpFacebook.SetLabel(1);
            _ccFacebook.SetColor(0);
        }
    }

    public void OnToggleMusicChanged()
    {
        // Music is the only toggle applied live to a player; the other toggles are only saved
        // here.
        BGMPlayer.Instance.SetEnable(_toggleMusic.value);
        PlayerPrefManager.Instance.SetBoolForKey("music_on", _toggleMusic.value);
    }

    public void OnToggleSoundChanged()
    {
        PlayerPrefManager.Instance.SetBoolForKey("sound_on", _toggleSound.value);
    }

    public void OnToggleNotiChanged()
    {
        PlayerPrefManager.Instance.SetBoolForKey("noti_on", _toggleNoti.value);
    }

    public void OnToggleVibChanged()
    {
        PlayerPrefManager.Instance.SetBoolForKey("vibration_on", _toggleVib.value);
    }

    public void OnClickLanguage()
    {
        PopupLanguages.Create(true, true);
    }

    public void OnClickReload()
    {
        LoadTitleScene();
    }

    public void LoadTitleScene()
    {
        LevelManager.Instance.LoadLevel(LevelManager.SCENE.TITLE);
    }


    public void OnClickGoogle()
    {
        FirebaseAuth auth = FirebaseManager.Instance.auth;
        // Any non-anonymous account signs out here, whichever provider it used; an anonymous one
        // starts a Google login.
        if(!auth.CurrentUser.IsAnonymous)
        {
            SignOut();
        }
        else
        {
            FirebaseManager.Instance.GoogleLogin(true);
        }
    }

    public void OnClickFacebook()
    {
        FirebaseAuth auth = FirebaseManager.Instance.auth;
        if (!auth.CurrentUser.IsAnonymous)
        {
            SignOut();
        }
        else
        {
            FirebaseManager.Instance.FacebookLogin(true);
        }
    }

    public void OnClickHelp()
    {
        // Korean gets the Korean page; every other language, or a missing LanguageManager, gets
        // the English page.
        if(LanguageManager.Instance != null && LanguageManager.Instance.CurrentLangType == SystemLanguage.Korean)
        {
            Application.OpenURL(GameConstant.HELP_URL_KR);
        }
        else
        {
            Application.OpenURL(GameConstant.HELP_URL_EN);
        }
    }

    public void OnClickInquire()
    { 
        string url = GetUserInquiryUrl(GameConstant.INQUIRY_URL);
        Application.OpenURL(url);
    }

     private string GetUserInquiryUrl(string baseUrl)
    {
        // Every parameter is prefixed with "&", so the query starts with "?&". The final Replace
        // strips spaces from the whole string, values included, so a model reported as "A 1" is
        // sent as "A1".
        string url = baseUrl + "?";
        url += "&" + "consultCn" + "=" + GameContext.Instance.FId;
        url += "&" + "device" + "=" + AceUtil.Instance.GetModel();
        // The OS type is fixed as Android rather than read from the device.
        string osType = "Android";
        url += "&" + "osType" + "=" + osType;
        url += "&" + "osVersion" + "=" + AceUtil.Instance.GetOsVersion();
        url += "&" + "gameVersion" + "=" + "1.0.0";

        url = url.Replace(" ", string.Empty);
        return url;
    }

    public void OnClickTerm()
    {
        if (LanguageManager.Instance != null && LanguageManager.Instance.CurrentLangType == SystemLanguage.Korean)
        {
            Application.OpenURL(GameConstant.TERM_URL_KR);
        }
        else
        {
            Application.OpenURL(GameConstant.TERM_URL_EN);
        }
    }

    public void OnClickPolicy()
    {
        Application.OpenURL(GameConstant.POLICY_URL);
    }

    /// <summary>
    /// Clears the Firebase session, the remembered login method in memory and in preferences, and
    /// any pending notifications, then reloads the title scene. The title scene loads last, so it
    /// starts with no login method set.
    /// </summary>
    public void SignOut()
    {
        FirebaseManager.Instance.Logout();

        GameContext.Instance.LastLoginMethod = FirebaseManager.LOGIN_METHOD.NONE;
        PlayerPrefManager.Instance.Clear("last_login_method");

        NotificationManager.Instance.ClearNotifications();

        LoadTitleScene();
    }
}
