/*
 * Drives the lobby home screen. SetInfo stores the main-screen data and refills the team name,
 * rating, card decks, reward slots and menu badges, then picks the normal or notch layout. Each
 * deck and reward widget exists twice, one per layout, and both copies are refreshed whichever
 * layout is shown. A tutorial step counter, kept in player prefs per team id, decides which
 * tutorial popup appears, and the popup callbacks advance it. Button handlers log an event when
 * ToastManager exists, then hand off to the lobby, server request coroutines or popups, and match
 * callbacks from the lobby are passed on to the match popup.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UIHome : MonoBehaviour
{
    [SerializeField]
    private GameObject _goTopMenuUI;
    [SerializeField]
    private GameObject _goBottomUI;

    [SerializeField]
    private UILabel _lbTeamName;
    [SerializeField]
    private AceSpriteChanger _sprChangerElo;
    [SerializeField]
    private AceSpriteChanger _sprChangerEloFlag;

    // Elo
    [SerializeField]
    private UILabel _lbElo;

    // Post
    [SerializeField]
    private GameObject _goNotiPost;
    [SerializeField]
    private UILabel _lbNotiPost;

    [SerializeField]
    private AceSwitch _switchCenter;
    [SerializeField]
    private HomeCardDeck _homeCardDeckNormal;
    [SerializeField]
    private HomeplateRewardSlot _homeplateRewardSlotNormal;
    [SerializeField]
    private WinningRewardSlot _winningRewardSlotNormal;
    [SerializeField]
    private HomeCardDeck _homeCardDeckX;
    [SerializeField]
    private HomeplateRewardSlot _homeplateRewardSlotX;
    [SerializeField]
    private WinningRewardSlot _winningRewardSlotX;
    [SerializeField]
    private GameObject _goNotiSocial;
    [SerializeField]
    private UILabel _lbNotiSocial;
    [SerializeField]
    private GameObject _goNotiShop;
    [SerializeField]
    private GameObject _goTouchMark;

    /// <summary>
    /// Main-screen data from the last SetInfo call; SetMenuInfo reads its notification counts, so
    /// it must be assigned before the Set calls run.
    /// </summary>
    MainInfo _mainInfo;

    /// <summary>
    /// Assigned only through the write-only PopupMatch property; OnClickPlay and the match relays
    /// below call into it, so it must be set before play is pressed.
    /// </summary>
    PopupMatch _popupMatch;
    public PopupMatch PopupMatch
    {
        set
        {
            _popupMatch = value;
        }
    }

    public void SetInfo(MainInfo mainInfo)
    {
        _mainInfo = mainInfo;

        SetTutorial();
        SetUserInfo();
        SetCardDeckInfo();
        SetHomeplateRewardInfo();
        SetWinningRewardInfo();
        SetMenuInfo();

        // Chooses which of the two widget sets is visible; both sets were already filled above.
        if (ScreenManager.Instance.IsNotchScreen)
        {
            _switchCenter.SetCase("x");
        }
        else
        {
            _switchCenter.SetCase("normal");
        }

        // The touch mark is hidden on every refresh; only ActiveTouchMark, the first tutorial
        // popup's callback, shows it again.
        _goTouchMark.SetActive(false);
    }

    /// <summary>
    /// Moves the top menu 40 units down and the bottom bar 50 units up from their current
    /// positions, so each call shifts them again; it then forces the notch layout regardless of
    /// IsNotchScreen.
    /// </summary>
    public void RepositionUINotch()
    {
        // TopMenu
        Vector3 vPos = _goTopMenuUI.transform.localPosition;
        vPos.y -= 40;
        _goTopMenuUI.transform.localPosition = vPos;

        // Bottom
        vPos = _goBottomUI.transform.localPosition;
        vPos.y += 50;
        _goBottomUI.transform.localPosition = vPos;

        _switchCenter.SetCase("x");
    }

    public void ActiveTouchMark()
    {
        _goTouchMark.SetActive(true);
        _goTouchMark.GetComponent<Animation>().Play();
        // Progress value 1 records that the first tutorial step was reached; the key includes the
        // team id, so each team keeps separate progress.
        PlayerPrefManager.Instance.SetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId.ToString(), 1);
    }

    public void ShowNameChangePopup()
    {
        PopupChangeName.Create(false, true);
    }

    public void OnFinishLastTutorial()
    {
        // Exchanges the tutorial-finish asset on the server; ProcessFinishTutorial runs when the
        // reply arrives.
        StartCoroutine(PelveVioCMD.Instance.Exchange(GameConstant.tutorialFinishExchange, ProcessFinishTutorial));
    }
    public void ProcessFinishTutorial(JsonData data)
    {
        // Refetches the inventory so the exchange result is reflected locally, and stores 5, the
        // value at which SetTutorial and UILobby.StartMatching treat the tutorial as finished.
        StartCoroutine(PelveVioCMD.Instance.GetInventory(ProcessInventory));
        PlayerPrefManager.Instance.SetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId.ToString(), 5);
    }
    public void ProcessInventory(JsonData data)
    {
        GameContext.Instance.SetApiInventory(data);
    }

    public void SetTutorial()
    {
        // No tutorial is offered unless the team owns the tutorial-finish ticket.
        Inventory inventory = GameContext.Instance.Inventory;
        InventoryAsset asset = inventory.GetOwnAsset(GameConstant.tutorialFinishTicket);
        if (asset == null) return;

        // A stored progress of 5 or more means the tutorial is finished.
        if (PlayerPrefManager.Instance.GetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId.ToString()) >= 5) return;

        // The stored progress is cast straight to the tutorial enum; a value that matches none of
        // the three cases below shows no popup. Each popup's callback moves the flow on: touch
        // mark, name change, or the finishing exchange.
        PopupTutorial.TUTORIAL_TYPE tutorialType = (PopupTutorial.TUTORIAL_TYPE)PlayerPrefManager.Instance.GetIntForKey("tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId.ToString());
        switch (tutorialType)
        {
            case PopupTutorial.TUTORIAL_TYPE.TUTORIAL_01:
                PopupTutorial.Create(tutorialType, ActiveTouchMark);

                if (ToastManager.Instance != null)
                {
                    ToastManager.Instance.TraceEvent(ToastEventType.TUTORIAL_CATCHER);
                }
                break;
            case PopupTutorial.TUTORIAL_TYPE.TUTORIAL_03:
                PopupTutorial.Create(tutorialType, ShowNameChangePopup);
                break;
            case PopupTutorial.TUTORIAL_TYPE.TUTORIAL_05:
                PopupTutorial.Create(tutorialType, OnFinishLastTutorial);
                break;
        }
    }

    public void SetUserInfo()
    {
        _lbTeamName.text = GameContext.Instance.TeamInfo.teamName;

        // Elo
        int elo = GameContext.Instance.TeamInfo.duelPoint;
        _lbElo.text = elo.ToString();

        // The sprite index is padded to two digits, e.g. index 3 selects sprite "03"; the badge
        // and the flag use the same index.
        _sprChangerElo.SetSprite(string.Format("{0:00}", AceUtil.Instance.GetEloSpriteIndex(GameContext.Instance.TeamInfo.duelPoint)));
        _sprChangerEloFlag.SetSprite(string.Format("{0:00}", AceUtil.Instance.GetEloSpriteIndex(GameContext.Instance.TeamInfo.duelPoint)));
    }

    public void SetCardDeckInfo()
    {
        _homeCardDeckNormal.SetInfo();
        _homeCardDeckX.SetInfo();
    }

    public void SetHomeplateRewardInfo()
    {
        _homeplateRewardSlotNormal.SetInfo();
        _homeplateRewardSlotX.SetInfo();
    }
    public void SetWinningRewardInfo()
    {
        _winningRewardSlotNormal.SetInfo();
        _winningRewardSlotX.SetInfo();
    }

    public void SetMenuInfo()
    {
        // A badge shows only for counts above zero, but the label is written either way, e.g. 0
        // friend requests hides the badge and still sets "0".
        _goNotiSocial.SetActive(_mainInfo.friendReqNoti > 0);
        _lbNotiSocial.text = _mainInfo.friendReqNoti.ToString();

        _goNotiPost.SetActive(_mainInfo.postboxNoti > 0);
        _lbNotiPost.text = _mainInfo.postboxNoti.ToString();

        _goNotiShop.SetActive(ExistLoginRewardAssetInInventoryAsset());
    }

    /// <summary>
    /// Returns true at the first login-reward asset code the inventory owns; returns false for an
    /// empty list or when none is owned.
    /// </summary>
    bool ExistLoginRewardAssetInInventoryAsset()
    {
        Inventory inventory = GameContext.Instance.Inventory;

        List<AssetExchange> loginRewardList = GameConstant.loginRewardExchanges;
        for (int i = 0; i < loginRewardList.Count; i++)
        {
            InventoryAsset asset = inventory.GetOwnAsset(loginRewardList[i].assetCode);
            if (asset != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the stadium is one of 0 to Stadium_Num -
    /// 1, chosen before matching starts.
    /// </summary>
    public void OnClickPlay()
    {
        // 地図の切り替えを有効
        GlobalData.Instance.Stadium = (Ground.Stadium)Random.Range(0, (int)Ground.Stadium.Stadium_Num);

        PopupMatch.Create(true, false);
        // The lobby picks bot or normal matchmaking from the tutorial state.
        UILobby.Instance.StartMatching();
        VibrationPlayer.Instance.HapticImpactMedium();
        _popupMatch.OnBeginMatchStart();

        // An active touch mark means the player is in the tutorial flow, so play is logged as a
        // tutorial event instead of a general one.
        if (_goTouchMark.activeSelf) {
            if (ToastManager.Instance != null)
            {
                ToastManager.Instance.TraceEvent(ToastEventType.PLAYBALL_TUTORIAL);
            }
        } else {
            if (ToastManager.Instance != null)
            {
                ToastManager.Instance.TraceEvent(ToastEventType.PLAYBALL_GENERAL);
            }
        }
    }

    /// <summary>
    /// These relays are called by UILobby's match callbacks and forward straight to the match
    /// popup.
    /// </summary>
    public void OnMatchStartResult()
    {
        _popupMatch.OnMatchStart();
    }

    public void OnMatchSuccess()
    {
        _popupMatch.OnMatchSuccess();
    }

    public void OnMatchCancel()
    {
        _popupMatch.OnMatchCancel();
    }

    public void OnMatchTimeOut()
    {
        _popupMatch.OnMatchTimeOut();
    }

    public void OnGameStart()
    {
        _popupMatch.OnGameStart();
    }

    public void OnClickSetting()
    {
        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.OPTION);
        }

        PopupOption.Create(false, true);
    }

    public void OnClickRanking()
    {
        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.RANK);
        }

        // The ranking popup opens only after ProcessDailyRanks has stored the reply.
        StartCoroutine(PelveVioCMD.Instance.GetDailyRanks(ProcessDailyRanks));
    }

    public void OnClickPost()
    {
        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.NOTICE);
        }

        // The notice popup opens only after ProcessPostBox has stored the post box reply.
        StartCoroutine(PelveVioCMD.Instance.GetPostBox(ProcessPostBox));
    }

    public void OnClickProfile()
    {
        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.PROFILE);
        }

        PopupProfile.Create(false, true);
    }

    public void ProcessPostBox(JsonData data)
    {
        // Stored first so the data is already in GameContext when the popup is created.
        GameContext.Instance.SetPostBoxInfo(data);

        PopupNotice.Create(false, true);
    }

    public void ProcessDailyRanks(JsonData data)
    {
        GameContext.Instance.SetDailyRanksInfo(data);

        PopupRanking.Create(false, true);
    }

    public void OnClickLive()
    {
        if (ToastManager.Instance != null) {
            ToastManager.Instance.TraceEvent(ToastEventType.REPLAY_MAIN);
        }

        // UILobby owns page switching; this screen only logs the event and forwards.
        UILobby.Instance.OnClickLive();
    }

    public void OnClickSocial()
    {
        if (ToastManager.Instance != null) {
            ToastManager.Instance.TraceEvent(ToastEventType.FRIEND);
        }

        UILobby.Instance.OnClickSocial();
    }

    public void OnClickCard()
    {
        if (ToastManager.Instance != null) {
            ToastManager.Instance.TraceEvent(ToastEventType.MAIN_CARD);
        }

        UILobby.Instance.OnClickCard();
    }

    public void OnClickShop()
    {
        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.SHOP);
        }

        UILobby.Instance.OnClickShop();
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
