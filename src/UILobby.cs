/*
 * Singleton controller for the lobby's five content pages. Each Open call sets the current page
 * and fetches its data through a PelveVioCMD coroutine or fills it directly. The reply handler
 * then calls OpenPage, which parks every page far away and puts the current one at the origin. The
 * class also relays match events to the home screen, chooses bot or normal matchmaking from the
 * tutorial state, routes the back key by page and moves the layout for notch screens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UILobby : MonoBehaviour
{
    /// <summary>
    /// The values index _listGoContent, so the serialized list must follow this order.
    /// </summary>
    public enum CONTENT_PAGE
    {
        HOME = 0,
        CARD,
        SHOP,
        LIVE,
        SOCIAL
    };

    /// <summary>
    /// Set before the data request finishes, so it names the page being opened, not always the page
    /// on screen.
    /// </summary>
    CONTENT_PAGE _contentPage;
    GameObject _centeredObject;

    [SerializeField]
    private UIHome _uiHome;
    [SerializeField]
    private UICard _uiCard;
    [SerializeField]
    private UIShop _uiShop;
    [SerializeField]
    private UILive _uiLive;
    [SerializeField]
    private UISocial _uiSocial;
    [SerializeField]
    private StatusBar _statusBar;
    [SerializeField]
    private GameObject _goTopUI;
    [SerializeField]
    private GameObject _goTopLeftUI;
    [SerializeField]
    private GameObject _goTopRightUI;
    [SerializeField]
    private GameObject _goBottomUI;
    [SerializeField]
    private GameObject _goBottomCloseBar;

    [SerializeField]
    List<GameObject> _listGoContent = new List<GameObject>();

    public const float FrameCountTime = 0.5f;
    public float FrameCountTimePassed = 0;

    /// <summary>
    /// A z of 10000 parks hidden pages instead of deactivating them.
    /// </summary>
    Vector3 _pageResetPosition = new Vector3(0, 0, 10000);

    static UILobby _instance;

    ///////////////////////////////////////////////
    //// Accessor
    ///////////////////////////////////////////////

    public UIHome UIHome
    {
        get { return _uiHome;}
    }
    public StatusBar StatusBar
    {
        get { return _statusBar;  }
    }

    public static UILobby Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Moves the three top groups 40 units down and the bottom 50 units up from their current
    /// positions, then lets each page adjust; each call moves them again.
    /// </summary>
    public void RepositionUINotch()
    {
        // TopMenu
        Vector3 vPos = _goTopUI.transform.localPosition;
        vPos.y -= 40;
        _goTopUI.transform.localPosition = vPos;

        vPos = _goTopLeftUI.transform.localPosition;
        vPos.y -= 40;
        _goTopLeftUI.transform.localPosition = vPos;

        vPos = _goTopRightUI.transform.localPosition;
        vPos.y -= 40;
        _goTopRightUI.transform.localPosition = vPos;

        // Bottom
        vPos = _goBottomUI.transform.localPosition;
        vPos.y += 50;
        _goBottomUI.transform.localPosition = vPos;


        // 各個UI
        _uiHome.RepositionUINotch();

        StartCoroutine(_uiShop.ResetForUINotch());
        StartCoroutine(_uiCard.ResetForUINotch());
        StartCoroutine(_uiLive.ResetForUINotch());
        StartCoroutine(_uiSocial.ResetForUINotch());
    }

    public void OnClickBackHome()
    {
        OpenPageHome();
    }

    public void OpenPageHome()
    {
        StartCoroutine(PelveVioCMD.Instance.GetMain(ProcessMain));
    }

    public void ProcessMain(JsonData data)
    {
        // The other pages' scroll views are reset before home is shown.
        ResetPageUI();

        _contentPage = CONTENT_PAGE.HOME;

        // The JsonData is serialized back to text and mapped onto MainInfo by LitJson.
        MainInfo mainInfo = JsonMapper.ToObject<MainInfo>(data.ToJson());
        _uiHome.SetInfo(mainInfo);

        OpenPage();
    }

    public void OnClickShop()
    {
        OpenPageShop();
    }

    public void OpenPageShop()
    {
        // Reopening the current shop page is skipped; because _contentPage changes before the
        // reply, a second tap during the request is ignored as well.
        if (_contentPage == CONTENT_PAGE.SHOP)
        {
            return;
        }


        _contentPage = CONTENT_PAGE.SHOP;

        StartCoroutine(PelveVioCMD.Instance.GetShop(ProcessShop));
    }

    public void ProcessShop(JsonData data)
    {
        Shop shop = JsonMapper.ToObject<Shop>(data.ToJson());

        // The indicator stays up until the in-app setup calls OnInAppInitialized, which hides it
        // and opens the page.
        Indicator.Instance.Show();
        _uiShop.InitInApp(shop, OnInAppInitialized);
    }

    public void OnInAppInitialized()
    {
        _uiShop.SetInfo();

        Indicator.Instance.Hide();

        OpenPage();
    }

    public void OnClickLive()
    {
        OpenPageLive();
    }

    public void OpenPageLive()
    {
        _contentPage = CONTENT_PAGE.LIVE;

        StartCoroutine(PelveVioCMD.Instance.GetReplayList(ProcessReplay));
    }

    public void ProcessReplay(JsonData data)
    {
        ReplayListInfo replayListInfo = JsonMapper.ToObject<ReplayListInfo>(data.ToJson());

        if (replayListInfo.replays != null)
        {
            foreach (ReplayInfo replayInfo in replayListInfo.replays)
            {
                // Each replay is converted before the live page builds its slots from it.
                replayInfo.ConvertData();
            }
        }
        _uiLive.SetInfo(replayListInfo);

        OpenPage();
    }

    public void OnClickCard()
    {
        OpenPageCard();
    }

    public void OpenPageCard()
    {
        _contentPage = CONTENT_PAGE.CARD;

        // The card page needs no request, so it opens within this call.
        _uiCard.SetInfo();

        OpenPage();
    }

    public void OnClickSocial()
    {
        _contentPage = CONTENT_PAGE.SOCIAL;

        OpenPageSocial();
    }

    public void OpenPageSocial()
    {
        _contentPage = CONTENT_PAGE.SOCIAL;

        StartCoroutine(GetFriendInfo());
    }

    public IEnumerator GetFriendInfo()
    {
        // Clears the friend list, then fetches friends and received requests one after the other;
        // the page opens only after both replies.
        GameContext.Instance.ResetFriendList();

        yield return StartCoroutine(PelveVioCMD.Instance.GetFriends(ProcessGetFriends));
        yield return StartCoroutine(PelveVioCMD.Instance.GetRecvFriendRequests(ProcessGetRecvFriendRequests));

        _uiSocial.SetInfo();

        OpenPage();
    }

    public void ProcessGetFriends(JsonData data)
    {
        GameContext.Instance.SetFriends(data);
    }

    public void ProcessGetRecvFriendRequests(JsonData data)
    {
        GameContext.Instance.SetFriendRequests(data);
    }

    public void RemoveFriend(int friendId)
    {
        // Forwarded only while the social page is the current page.
        if (_contentPage == CONTENT_PAGE.SOCIAL)
        {
            _uiSocial.RemoveFriend(friendId);
        }
    }

    // 各ページを開く
    void OpenPage()
    {
        // 全ページをしまう
        foreach (GameObject go in _listGoContent)
        {
            go.transform.localPosition = _pageResetPosition;
        }

        // 開くページだけ表示
        _listGoContent[(int)_contentPage].transform.localPosition = Vector3.zero;
        // Home is also deactivated while another page is open, and the close bar shows on every
        // page except home.
        _uiHome.gameObject.SetActive((_contentPage == CONTENT_PAGE.HOME));
        _goBottomCloseBar.SetActive((_contentPage != CONTENT_PAGE.HOME));
    }

    /// <summary>
    /// Bot matchmaking is used only when the tutorial ticket is owned and stored progress is below
    /// 5; otherwise normal matchmaking is used.
    /// </summary>
    public void StartMatching()
    {
        Inventory inventory = GameContext.Instance.Inventory;
        InventoryAsset asset = inventory.GetOwnAsset(GameConstant.tutorialFinishTicket);
        if (asset == null)
        {
            GameLiftManager.Instance.StartMatchmaking(GameLiftManager.MatchType.NORMAL);
            return;
        }

        if (PlayerPrefManager.Instance.GetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId.ToString()) >= 5)
        {
            GameLiftManager.Instance.StartMatchmaking(GameLiftManager.MatchType.NORMAL);
            return;
        }

        GameLiftManager.Instance.StartMatchmaking(GameLiftManager.MatchType.BOT);
    }

    public void OnMatchStartResult()
    {
        _uiHome.OnMatchStartResult();
    }

    public void OnMatchSuccess()
    {
        _uiHome.OnMatchSuccess();
    }

    public void OnGameStart()
    {
        BGMPlayer.Instance.StopBGM();
        SoundPlayer.Instance.Play(SoundPlayer.SOUND.PLAYBALL, 0, 1, false);
        VibrationPlayer.Instance.SetVibration(0);
        _uiHome.OnGameStart();
    }

    public void OnReplaySuccess()
    {
        BGMPlayer.Instance.StopBGM();
        SoundPlayer.Instance.Play(SoundPlayer.SOUND.PLAYBALL, 0, 1, false);
        StartCoroutine(LoadReplayScene());
    }

    public IEnumerator LoadGamePlayScene()
    {
        yield return new WaitForSeconds(0.1f);

        // UILoading reads IsLive to choose the game scene over the replay scene; the loading scene
        // opens after a 0.1 s wait.
        GlobalData.Instance.IsLive = true;
        LevelManager.Instance.LoadLevel(LevelManager.SCENE.LOADING);
    }

    public IEnumerator LoadReplayScene()
    {
        yield return new WaitForSeconds(0.1f);

        GlobalData.Instance.IsLive = false;
        LevelManager.Instance.LoadLevel(LevelManager.SCENE.LOADING);
    }

    public void OnMatchCancel()
    {
        _uiHome.OnMatchCancel();
    }

    public void OnMatchTimeOut()
    {
        _uiHome.OnMatchTimeOut();
    }

    public void ResetPageUI()
    {
        _uiCard.ResetUI();
        _uiShop.ResetUI();
        _uiLive.ResetUI();
        _uiSocial.ResetUI();
    }

    public void KeyBackClicked()
    {
        // On home the back key asks to quit, on the card page it is handled by the page, and on
        // the other pages it returns home.
        switch (_contentPage)
        {
            case CONTENT_PAGE.HOME:
                PopupCommonConfirm.Create("PopupCommonConfirm_gameClose_001", OnClickQuit, null, false, true);
                break;
            case CONTENT_PAGE.CARD:
                _uiCard.KeyBackClicked();
                break;
            case CONTENT_PAGE.SHOP:
            case CONTENT_PAGE.LIVE:
            case CONTENT_PAGE.SOCIAL:
                OnClickBackHome();
                break;
        }
    }

    public void OnClickQuit()
    {
        AceUtil.Instance.Quit();
    }

    void Awake()
    {
        // The first instance becomes the singleton; any later instance destroys its own game
        // object.
        if (_instance == null)
        {
            //if it does not yet exist, creates-this, settin this instance.
            _instance = this;
        }

        //If an instance already exisits and it is not this :
        else if (_instance != this)
        {
            // the component should delete itself
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Opens home through the server request; the close bar stays hidden until OpenPage sets it
        // for the page.
        OnClickBackHome();
        _goBottomCloseBar.SetActive(false);
    }
}
