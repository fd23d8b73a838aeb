/*
 * Replay variant of the game overlay. Init starts GamePlayManager's replay event coroutine, which
 * drives the recorded turns. PlayBall is guarded by _isPlayingBall, so each turn's pitch sequence
 * plays once until OnTurnReady clears the flag. Pause, play and the exit popup control
 * Time.timeScale and swap the pause and play buttons. The send hooks are left empty, so nothing is
 * sent from this view.
 */
using UnityEngine;

public class UIMainGameReplay : UIMainGame
{
    #region Private, Protected Members

    [SerializeField]
    private GameObject _goBtnPause;
    [SerializeField]
    private GameObject _goBtnPlay;

    /// <summary>
    /// Set when a pitch sequence starts and cleared by Init and OnTurnReady; it blocks a second
    /// PlayBall within the same turn.
    /// </summary>
    private bool _isPlayingBall = false;
    private bool _isPaused = false;
    #endregion

    #region Public Members
    
    public override void Init()
    {
        base.Init();
        _isPlayingBall = false;
        // Init starts the coroutine that feeds replay events; the turns that follow come from it.
        StartCoroutine(GamePlayManager.Instance.SendNextReplayEvent());
    }

    public override void OnTurnReady()
    {
        // Does not call the base version, so the deck boards' OnTurnReady is not run during
        // replays; only the overlays and scoreboard are reset.
        HideUI();
        SetScoreboard();
        _isPlayingBall = false;
    }
    
    public override void PlayBall() //투구 연출
    {
        // A repeated PlayBall in the same turn is ignored.
        if (_isPlayingBall == true) return;

        base.PlayBall();
        _isPlayingBall = true;
    }

    public override void OnFinishResultFinal()
    {
        base.OnFinishResultFinal();
    }

    public override void OnSendTurnReady()
    {
    }

    public override void OnSendPlay()
    {
    }

    public override void OnSendChat()
    {
    }

    public void OnDecideCardHome()
    {
        _deckBoardHome.OnDecideCard();
    }

    public void OnDecideCardAway()
    {
        _deckBoardAway.OnDecideCard();
    }

    public void OnClickExit()
    {
        if (ToastManager.Instance != null) ToastManager.Instance.TraceEvent(ToastEventType.REPLAY_X);
        ShowReplayExitPopup();
    }
    
    public void OnClickPause()
    {
        if (ToastManager.Instance != null) ToastManager.Instance.TraceEvent(ToastEventType.REPLAY_PAUSE);
        _isPaused = true;
        // A time scale of 0 freezes everything driven by scaled time. The buttons swap so that
        // only Play is visible.
        Time.timeScale = 0;
        _goBtnPause.SetActive(false);
        _goBtnPlay.SetActive(true);
    }

    public void OnClickPlay()
    {
        _isPaused = false;
        Time.timeScale = 1f;
        _goBtnPause.SetActive(true);
        _goBtnPlay.SetActive(false);
    }

    public void LoadLobbyScene()
    {
        
        LevelManager.Instance.LoadLevel(LevelManager.SCENE.LOBBY);
    }
    
    public override void KeyBackClicked()
    {
        ShowReplayExitPopup();
    }
    
    public void ShowReplayExitPopup()
    {
        _isPaused = true;
        Time.timeScale = 0;
        // The game stays paused while the confirm popup is open. Cancel resumes it, unless the
        // player had paused it.
        PopupCommonConfirm.Create("PopupCommonConfirm_gameClose_002", OnConfirmExit, OnCancelExit, false, true);
    }
    
    public void OnConfirmExit()
    {
        // Time scale is global and carries across scene loads, so it is set back to 1 before the
        // lobby loads.
        Time.timeScale = 1f;
        LoadLobbyScene();
    }
    
    public void OnCancelExit()
    {
        // Whether the Play button is showing tells whether the player had paused before opening
        // the popup, and this decides if time resumes.
        _isPaused = _goBtnPlay.activeSelf;
        Time.timeScale = _isPaused ? 0 : 1f;
    }
    #endregion


    #region Private, Protected Methods

    private void Start()
    {
        Init();
        // OnClickPlay sets the time scale to 1 and shows the Pause button, so a replay always
        // starts running.
        OnClickPlay();
    }

    #endregion
}
