/*
 * Drives the on-screen overlay of a match: it shows and hides the inning banner, state and result
 * banners and out and safe markers, passes turn events to the home and away card deck boards, and
 * refreshes the scoreboard. Each play is read from GamePlayManager.Instance.PlayResultMsg.
 * PlayBall picks the BT sequence for the pitching result, ShowResultFinal picks the banner and
 * narration, and OnFinishResultFinal either opens the game-over popup or resets the field and
 * runners and fades into the next half. Start waits half a second, then calls Init, whose fade
 * ends in the inning banner. Subclasses override the virtual steps to change this flow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMainGame : MonoBehaviour
{
    /// <summary>
    /// ShowResult casts these values to indexes into _listGoResult, so the member order must match
    /// the order of the result objects set in the inspector; for example HIT is 3 and shows the
    /// fourth entry, and HOMERUN is 6 and shows the seventh.
    /// </summary>
    public enum ResultType
    {
        STRIKE,
        BALL,
        FULL_COUNT,
        HIT,
        DOUBLE,
        TRIPLE,
        HOMERUN
    }

    /// <summary>
    /// ShowBaseOut casts these values to indexes into _listGoOut, so the inspector list must follow
    /// this order; for example HOME is 3 and shows the fourth entry, and FIELD is 4 and shows the
    /// fifth.
    /// </summary>
    public enum OutType
    {
        B1,
        B2,
        B3,
        HOME,
        FIELD
    }

    #region Private, Protected Members

    protected const int TacticCardNum = 5;

    [SerializeField]
    protected GameObject _goInning;
    [SerializeField]
    protected AceSpriteChanger _sprChangerInning;
    [SerializeField]
    protected UISprite _sprInningUp;
    [SerializeField]
    protected UISprite _sprInningDown;
    [SerializeField]
    protected GameObject _goState;
    /// <summary>
    /// Indexed by ResultType, so it needs at least seven entries, and each entry needs an Animation
    /// component or ShowResult fails.
    /// </summary>
    [SerializeField]
    protected List<GameObject> _listGoResult = new List<GameObject>();
    [SerializeField]
    protected TweenAlpha _taState;
    [SerializeField]
    protected TweenAlpha _taStateShadow;
    /// <summary>
    /// Indexed by OutType, so it needs at least five entries, and each entry needs an Animation
    /// component for ShowBaseOut.
    /// </summary>
    [SerializeField]
    protected List<GameObject> _listGoOut = new List<GameObject>();
    [SerializeField]
    protected AceSpriteChanger _sprChangerState;
    [SerializeField]
    protected GameObject _goSafe;
    /// <summary>
    /// Screen fade tween; PlayFade points its finish callback at OnFinishPlayFade, which is how the
    /// inning banner appears after each fade.
    /// </summary>
    [SerializeField]
    protected TweenColor _tcFade;
    [SerializeField]
    protected GameObject _uiTop;
    [SerializeField]
    protected GameObject _uiTopLeft;
    [SerializeField]
    protected GameObject _uiBottom;
    [SerializeField]
    protected GameObject _goCardDestinationHome;
    [SerializeField]
    protected GameObject _goCardDestinationAway;

    [SerializeField]
    protected Scoreboard _scoreboard;
    [SerializeField]
    protected CardDeckBoard _deckBoardHome;
    [SerializeField]
    protected CardDeckBoard _deckBoardAway;

    #endregion


    #region Public Members

    public CardDeckBoard DeckBoardHome
    {
        get { return _deckBoardHome; }
    }

    public CardDeckBoard DeckBoardAway
    {
        get { return _deckBoardAway; }
    }

    /// <summary>
    /// 상하단 UI 위치 조정
    /// </summary>
    public void RepositionUINotch()
    {
        // Moves the top bars down by 40 local units and the bottom bar up by 50. The offsets add
        // to the current position, so each extra call shifts them again; after two calls the top
        // has moved 80 and the bottom 100.
        Vector3 position = _uiTop.transform.localPosition;
        position.y -= 40;
        _uiTop.transform.localPosition = position;
        position = _uiTopLeft.transform.localPosition;
        position.y -= 40;
        _uiTopLeft.transform.localPosition = position;
        position = _uiBottom.transform.localPosition;
        position.y += 50;
        _uiBottom.transform.localPosition = position;
    }

    public virtual void Init()
    {
        // The fade is switched off while everything is hidden and both boards are set up, then
        // PlayFade restarts it from the beginning at the end of Init.
        _tcFade.enabled = false;

        HideUI();

        _deckBoardHome.Init();

        _deckBoardAway.Init();

        PlayFade();
    }

    /// <summary>
    /// Turns off every overlay that the show methods turn on. It runs at the start of each turn and
    /// after each result, so banners from the previous play never stay on screen.
    /// </summary>
    public virtual void HideUI()
    {
        _goInning.SetActive(false);
        _goState.SetActive(false);
        _taState.enabled = false;
        // 결과
        foreach (GameObject go in _listGoResult)
        {
            go.SetActive(false);
        }
        // OUT
        foreach (GameObject go in _listGoOut)
        {
            go.SetActive(false);
        }
        // SAFE
        _goSafe.SetActive(false);
    }

    /// <summary>
    /// 투구 시작 전
    /// </summary>
    public virtual void OnTurnReady()
    {
        // Clears last turn's banners before the boards prepare the new turn and the scoreboard is
        // redrawn.
        HideUI();

        _deckBoardHome.OnTurnReady();
        _deckBoardAway.OnTurnReady();

        SetScoreboard();
    }

    public void MoveResultCard()
    {
        _deckBoardHome.MoveResultCard();
        _deckBoardAway.MoveResultCard();
    }

    /// <summary>
    /// 투구 연출
    /// </summary>
    public virtual void PlayBall()
    {
        // Maps the server's pitching result to one BT sequence. Several results share a sequence:
        // STRIKE, TWO_STRIKE and STRIKE_OUT all play BT_THROW_STRIKE, and the five ball-type
        // results all play BT_THROW_BALL. Any result not listed falls to BT_NONE.
        switch (GamePlayManager.Instance.PlayResultMsg.PitchingResult)
        {
            case PitchingResultType.STRIKE:
            case PitchingResultType.STRIKE_OUT:
            case PitchingResultType.TWO_STRIKE:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_THROW_STRIKE);
                break;
            case PitchingResultType.BALL:
            case PitchingResultType.FOUR_BALL:
            case PitchingResultType.INTENTIONAL_WALK:
            case PitchingResultType.FULL_COUNT:
            case PitchingResultType.THREE_BALL:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_THROW_BALL);
                break;
            case PitchingResultType.OUT:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_FLY_OUT);
                break;
            case PitchingResultType.HIT:
            case PitchingResultType.HIT_RUN:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_HIT);
                break;
            case PitchingResultType.DOUBLE_HIT:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_DOUBLE_HIT);
                break;
            case PitchingResultType.TRIPLE_HIT:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_TRIPLE_HIT);
                break;
            case PitchingResultType.HOMERUN:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_HOMERUN);
                break;
            case PitchingResultType.DOUBLE_PLAY:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_DOUBLE_PLAY);
                break;
            case PitchingResultType.PICK_OFF:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_PICK_OFF);
                break;
            case PitchingResultType.PITCH_OUT:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_PITCH_OUT);
                break;
            case PitchingResultType.SACRIFICE_BUNT:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_BUNT);
                break;
            case PitchingResultType.STEAL_BASE:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_STEAL);
                break;
            case PitchingResultType.WILD_PITCH:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_WILD_PITCH);
                break;
            case PitchingResultType.PICK_OFF_FAIL:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_PICK_OFF_FAIL);
                break;
            case PitchingResultType.PITCH_OUT_FAIL :
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_PITCH_OUT_FAIL);
                break;
            case PitchingResultType.DEAD_BALL :
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_PITCH_BEAN_BALL);
                break;

            default:
                BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_NONE);
                break;
        }
    }

    public void ShowResultFinal()
    {
        // Walks, hit-by-pitch and strikeouts show a named state sprite through ShowState. Counts
        // and hits show an indexed result object through ShowResult. Narration plays only for four
        // balls, strikeouts, strikes and balls, and the celebration sound only for a homerun.
        // Results not listed here, such as outs or steals, show nothing.
        switch (GamePlayManager.Instance.PlayResultMsg.PitchingResult)
        {
            case PitchingResultType.FOUR_BALL :
                SoundPlayer.Instance.Play(SoundPlayer.SOUND.NARRATION_BASEONBALL);
                ShowState("baseOn");
                break;
            case PitchingResultType.DEAD_BALL :
                ShowState("hitbypitch");
                break;
            case PitchingResultType.INTENTIONAL_WALK :
                ShowState("intentionalWalk");
                break;
            case PitchingResultType.STRIKE_OUT :
                SoundPlayer.Instance.Play(SoundPlayer.SOUND.NARRATION_STRIKEOUT);
                ShowState("strikeOut");
                break;
            case PitchingResultType.STRIKE:
            case PitchingResultType.TWO_STRIKE:
                SoundPlayer.Instance.Play(SoundPlayer.SOUND.NARRATION_STRIKE);
                ShowResult(ResultType.STRIKE);
                break;
            case PitchingResultType.BALL:    
            case PitchingResultType.THREE_BALL:
                SoundPlayer.Instance.Play(SoundPlayer.SOUND.NARRATION_BALL);
                ShowResult(ResultType.BALL);
                break;
            case PitchingResultType.FULL_COUNT:
                ShowResult(ResultType.FULL_COUNT);
                break;
            case PitchingResultType.HIT:
                ShowResult(ResultType.HIT);
                break;
            case PitchingResultType.DOUBLE_HIT:
                ShowResult(ResultType.DOUBLE);
                break;
            case PitchingResultType.TRIPLE_HIT:
                ShowResult(ResultType.TRIPLE);
                break;
            case PitchingResultType.HOMERUN:
                SoundPlayer.Instance.Play(SoundPlayer.SOUND.HOMERUN_CELEBRATION);
                ShowResult(ResultType.HOMERUN);
                break;
            default:
                break;
        }
    }

    public void ShowState(string state)
    {
        // The string must be a sprite name known to the state sprite changer. Both tweens are
        // reset before they are enabled, so a repeated state fades in again from the start instead
        // of staying at its end value.
        _sprChangerState.SetSprite(state);
        _taState.ResetToBeginning();
        _taState.enabled = true;
        _taState.PlayForward();
        _taStateShadow.ResetToBeginning();
        _taStateShadow.enabled = true;
        _taStateShadow.PlayForward();
        _goState.SetActive(true);
    }

    public void ShowResult(ResultType resultType)
    {
        // For example, DOUBLE (4) activates the fifth result object. PlayMode.StopAll restarts its
        // animation even if it is still playing from an earlier call.
        GameObject go = _listGoResult[(int)resultType];
        go.SetActive(true);
        go.GetComponent<Animation>().Play(PlayMode.StopAll);
    }

    public virtual void OnFinishResultFinal()
    {
        HideUI();
        // The end of the game is checked first, so on the last play no field reset or fade
        // happens, even if the message also flags a change of side.
        if (GamePlayManager.Instance.PlayResultMsg.IsGameEnd)
        {
            PopupGameOver.Create(GamePlayManager.Instance.PlayResultMsg.convertedRewardData, false, false);
        }
        else
        if (GamePlayManager.Instance.PlayResultMsg.IsOffensiveDefensiveChange || GamePlayManager.Instance.PlayResultMsg.IsInningChange)
        {
            // When the teams switch sides, the ground and players are rebuilt and tactic cards are
            // hidden before the runners are cleared.
            CoreResourceManager.Instance.SetGround();
            CoreResourceManager.Instance.SetPlayers();
            _deckBoardHome.HideTacticCards();
            _deckBoardAway.HideTacticCards();
          
            // Every runner is moved off the bases, and the view runner with the same index gets
            // the cleared info. CoreResourceManager.ListRunner therefore needs at least as many
            // entries as ListRunnerInfo.
            for (int i = 0; i < GamePlayManager.Instance.ListRunnerInfo.Count; i++)
            {
                GamePlayManager.Instance.ListRunnerInfo[i].CurrentBase = BaseType.NONE;
                GamePlayManager.Instance.ListRunnerInfo[i].DestinationBase = BaseType.NONE;

                CoreResourceManager.Instance.ListRunner[i].SetInfo(GamePlayManager.Instance.ListRunnerInfo[i]);
            }

            // The fade's finish callback shows the new inning banner.
            PlayFade();

            SetScoreboard();
        }
    }

    #region Public Members

    public void PlayFade()
    {
        // The receiver and callback name are set again on every call. The tween calls the method
        // by its string name, so renaming OnFinishPlayFade would silently stop the inning banner.
        _tcFade.eventReceiver = this.gameObject;
        _tcFade.callWhenFinished = "OnFinishPlayFade";
        _tcFade.ResetToBeginning();
        _tcFade.enabled = true;
        _tcFade.PlayForward();
    }

    public void OnFinishPlayFade()
    {
        ShowInningInfo();
    }

    public void ShowInningInfo()
    {
        // An inning of zero or less is clamped to 1 and written back into the message; for
        // example, an inning of 0 shows as 1. The number converted to text is then used as the
        // sprite name.
        GamePlayManager.Instance.PlayResultMsg.Inning = GamePlayManager.Instance.PlayResultMsg.Inning <= 0 ? 1 : GamePlayManager.Instance.PlayResultMsg.Inning;
        _sprChangerInning.SetSprite(GamePlayManager.Instance.PlayResultMsg.Inning + string.Empty);
        // Only the top or bottom marker is shown, depending on InningMode. If the mode is neither
        // TOP nor BOTTOM, both markers stay hidden.
        _sprInningUp.gameObject.SetActive(GamePlayManager.Instance.PlayResultMsg.InningMode == InningMode.TOP);
        _sprInningDown.gameObject.SetActive(GamePlayManager.Instance.PlayResultMsg.InningMode == InningMode.BOTTOM);
        _goInning.SetActive(true);
        _goInning.GetComponent<Animation>().Play(PlayMode.StopAll);
        SoundPlayer.Instance.Play(SoundPlayer.SOUND.INNING_CHANGE);
    }

    // OUT
    public void ShowBaseOut(OutType outType)
    {
        // For example, OutType.B2 (1) activates the second out marker.
        GameObject go = _listGoOut[(int)outType];
        go.SetActive(true);
        go.GetComponent<Animation>().Play(PlayMode.StopAll);
    }

    public void ShowBaseSafe()
    {
        _goSafe.SetActive(true);
        _goSafe.GetComponent<Animation>().Play(PlayMode.StopAll);
    }

    public void SetScoreboard()
    {
        _scoreboard.SetScoreBoard();
    }

    public void AddScore()
    {
        _scoreboard.AddScore();
    }

    public void ShowEmoticonAway(int index)
    {
        _deckBoardAway.ShowEmoticon(index);
    }

    public void ShowEmoticonHome(int index)
    {
        _deckBoardHome.ShowEmoticon(index);
    }

    public void SetResultTacticCard()
    {
        _deckBoardHome.SetResultTacticCard();
        _deckBoardAway.SetResultTacticCard();
    }

    public void OnClickCard(TacticCardBtnSlot cardSlot)
    {
        // Clicks go only to the home board; the away board never receives card clicks here.
        _deckBoardHome.OnClickCard(cardSlot);
    }

    /// <summary>
    /// Empty hooks that subclasses override; the base does nothing on these events.
    /// </summary>
    public virtual void OnSendTurnReady()
    {
    }

    public virtual void OnSendPlay()
    {
    }

    public virtual void OnSendChat()
    {
    }

    public virtual void KeyBackClicked()
    {
    }
    #endregion


    #region Private, Protected Methods

    void Awake()
    {
    }

    /// <summary>
    /// Because Start returns IEnumerator, Unity runs it as a coroutine. WaitForSeconds uses scaled
    /// time, so Init runs 0.5 seconds after the object starts, or later if time is slowed.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);
        Init();
    }

	#endregion
      #endregion
}
