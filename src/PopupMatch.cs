/*
 * Matchmaking wait popup. Create opens it, calls SetInfo and registers it on the home UI. SetInfo
 * shows the stadium's map sprite, name and ribbon, starts a 60-second timer, disables the cancel
 * button, plays the appear clip and shows the first tip. The other handlers switch the cancel
 * button, timer and clips for each stage, and the success path ends by loading the gameplay scene.
 */
using UnityEngine;

public class PopupMatch : UIFullScreenPopup
{
    /// <summary>
    /// Indexes _animNames, so both must keep the same order.
    /// </summary>
    private enum ANIM_TYPE
    {
        APPEAR,
        WAIT,
        MATCH_SUCCESS,
    }

    [SerializeField]
    private Animation _anim;

    [SerializeField]
    private AceTimer _timerMatching;

    [SerializeField]
    private AceSpriteChanger _spcMap;

    [SerializeField]
    private AceLabelChangerParser _lcpMapName;

    [SerializeField]
    private AceSpriteChanger _sprChangerRibbon;

    [SerializeField]
    private UIButton _btnMatchCancel;

    [SerializeField]
    private AceLabelChangerParser _lcpTip;
    private int _tipIndex;

    private const float REMAIN_TIME = 60.0f;

    private string[] _animNames = { "Matching_1", "Matching_2", "Matching_3" };

    /// <summary>
    /// Indexed by the stadium value cast to int, so this order must follow that enum.
    /// </summary>
    private string[] _mapNames = { "training", "seaside", "first", "desert", "ice" };

    public static void Create(bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupMatch", isAccumulate, hasDimmedLayer, (goPopup) =>
        {
            PopupMatch popup = goPopup.GetComponent<PopupMatch>();
            popup.SetInfo();

            UILobby.Instance.UIHome.PopupMatch = popup;
        });
    }

    public void SetInfo()
    {
        // 맵 정보 설정
        var mapName = _mapNames[(int)GlobalData.Instance.Stadium];
        _spcMap.SetSprite(mapName);
		_lcpMapName.SetLabel((int)GlobalData.Instance.Stadium);
        // The ribbon sprite is the stadium index plus one, padded to two digits: 0 gives "01" and
        // 4 gives "05".
        _sprChangerRibbon.SetSprite(((int)GlobalData.Instance.Stadium + 1).ToString().PadLeft(2, '0'));

        // Counts from REMAIN_TIME with no callback passed.
        _timerMatching.SetTimer(REMAIN_TIME, null, true, AceTimer.TIMER_TYPE.TIMER_PRESET);

        // Cancel stays disabled until OnMatchStart enables it, and the back button checks this
        // same flag.
        _btnMatchCancel.isEnabled = false;

        _anim.Play(_animNames[(int)ANIM_TYPE.APPEAR], PlayMode.StopAll);

        _tipIndex = 0;
        _lcpTip.SetLabel(_tipIndex);
    }

    public void OnFinishAppear()
    {
        _anim.Play(_animNames[(int)ANIM_TYPE.WAIT], PlayMode.StopAll);
    }

    public void OnBeginMatchStart()
    {
        _btnMatchCancel.gameObject.SetActive(false);
    }

    public void OnMatchStart()
    {
        _btnMatchCancel.isEnabled = true;

        _btnMatchCancel.gameObject.SetActive(true);
    }

    public void OnMatchSuccess()
    {
        _btnMatchCancel.isEnabled = false;
        _btnMatchCancel.gameObject.SetActive(false);

        // The timer is stopped on success; OnGameStart stops it again and also hides it.
        _timerMatching.StopTimer();
    }

    public void OnMatchCancel()
    {
        OnClickClose();
    }

    public void OnGameStart()
    {
        _timerMatching.StopTimer();

        _timerMatching.gameObject.SetActive(false);

        _anim.Play(_animNames[(int)ANIM_TYPE.MATCH_SUCCESS], PlayMode.StopAll);
    }

    public void OnFinishMatchSuccess()
    {
        StartCoroutine(UILobby.Instance.LoadGamePlayScene());
    }

    public void OnMatchTimeOut()
    {
        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.MATCH_FAIL);
        }

        // The alert is created before this specific instance is removed.
        PopupCommonAlert.Create("PopupError_Match_001", null, false, true);

        PopupManager.Instance.RemovePopup(this);
    }

    public void OnClickCancelMatch()
    {
        // Only matchmaking is stopped here; the popup itself is not closed by this method.
        GameLiftManager.Instance.StopMatchmaking();

        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.CANCEL);
        }
    }

    public override void OnBackBtnClick()
    {
        // Back does nothing while the cancel button is disabled.
        if (_btnMatchCancel.isEnabled)
        {
            OnClickCancelMatch();
        }
    }

    public void SetTip()
    {
        _tipIndex++;

        // The index wraps past the last tip. With 4 tips it runs 0, 1, 2, 3, 0.
        if (_tipIndex > _lcpTip.GetListCount() - 1)
        {
            _tipIndex = 0;
        }

        _lcpTip.SetLabel(_tipIndex);
    }

    public void OnClickTip()
    {
        SetTip();

        if(ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.GUIDE_TIP);
        }
    }

    // Use this for initialization
    void Start()
    {
    }
}
