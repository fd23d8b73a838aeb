/*
 * Standalone panel for trying out plays. Each menu button records a pitching result in
 * TempGamePlayManager.Instance.PitchingResult, hides the menu and starts the matching BT sequence.
 * ShowResultFinal turns the recorded result into a state or result banner. OnFinishResultFinal
 * hides the overlays and brings the menu back through OnClickReset, which also resets the players.
 * The panel reuses UIMainGame's ResultType and OutType as list indexes, so its result and out
 * lists must follow the same order as UIMainGame's. Awake runs Init, so all overlays start hidden.
 */
using UnityEngine;

public class UIMainGameTemp : MonoBehaviour
{
    #region Private, Protected Members

    [SerializeField]
    protected GameObject _goState;
    [SerializeField]
    protected TweenAlpha _taState;
    [SerializeField]
    protected TweenAlpha _taStateShadow;
    [SerializeField]
    protected AceSpriteChanger _sprChangerState;
    [SerializeField]
    protected GameObject _goSafe;
    /// <summary>
    /// Button menu that is hidden while a play runs and shown again by OnClickReset.
    /// </summary>
    [SerializeField]
    protected GameObject _goMenu;

    /// <summary>
    /// Indexed by UIMainGame.ResultType, so it needs seven entries in that enum's order, each with
    /// an Animation component.
    /// </summary>
    [SerializeField]
    protected System.Collections.Generic.List<GameObject> _listGoResult = new System.Collections.Generic.List<GameObject>();
    /// <summary>
    /// Indexed by UIMainGame.OutType. OnClickCost also reads entry 3, so the list needs at least
    /// four entries.
    /// </summary>
    [SerializeField]
    protected System.Collections.Generic.List<GameObject> _listGoOut = new System.Collections.Generic.List<GameObject>();

    #endregion


    public void Init()
    {
        HideUI();
    }

    public void HideUI()
    {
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

    public void ShowResultFinal()
    {
        // Uses the same result-to-banner mapping as UIMainGame.ShowResultFinal, but without
        // narration or sounds. Results without a case show nothing.
        switch (TempGamePlayManager.Instance.PitchingResult)
        {
            case PitchingResultType.FOUR_BALL:
                ShowState("baseOn");
                break;
            case PitchingResultType.DEAD_BALL:
                ShowState("hitbypitch");
                break;
            case PitchingResultType.INTENTIONAL_WALK:
                ShowState("intentionalWalk");
                break;
            case PitchingResultType.STRIKE_OUT:
                ShowState("strikeOut");
                break;
            case PitchingResultType.STRIKE:
            case PitchingResultType.TWO_STRIKE:
                ShowResult(UIMainGame.ResultType.STRIKE);
                break;
            case PitchingResultType.BALL:
            case PitchingResultType.THREE_BALL:
                ShowResult(UIMainGame.ResultType.BALL);
                break;
            case PitchingResultType.FULL_COUNT:
                ShowResult(UIMainGame.ResultType.FULL_COUNT);
                break;
            case PitchingResultType.HIT:
                ShowResult(UIMainGame.ResultType.HIT);
                break;
            case PitchingResultType.DOUBLE_HIT:
                ShowResult(UIMainGame.ResultType.DOUBLE);
                break;
            case PitchingResultType.TRIPLE_HIT:
                ShowResult(UIMainGame.ResultType.TRIPLE);
                break;
            case PitchingResultType.HOMERUN:
                ShowResult(UIMainGame.ResultType.HOMERUN);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The string must be a sprite name the state sprite changer knows. Both tweens are reset
    /// before they are enabled, so each call fades in from the start.
    /// </summary>
    public void ShowState(string state)
    {
        _sprChangerState.SetSprite(state);
        _taState.ResetToBeginning();
        _taState.enabled = true;
        _taState.PlayForward();
        _taStateShadow.ResetToBeginning();
        _taStateShadow.enabled = true;
        _taStateShadow.PlayForward();
        _goState.SetActive(true);
    }

    public void ShowResult(UIMainGame.ResultType resultType)
    {
        Debug.LogError("ShowResult");
        // For example, TRIPLE (5) activates the sixth entry.
        GameObject go = _listGoResult[(int)resultType];
        go.SetActive(true);
        // Unlike the other show methods, this one plays the default clip without PlayMode.StopAll.
        go.GetComponent<Animation>().Play();
    }

    public void OnFinishResultFinal()
    {
        // After a result, the overlays are cleared and the menu comes back for the next test play.
        HideUI();
        OnClickReset();
    }

    // OUT
    public void ShowBaseOut(UIMainGame.OutType outType)
    {
        // For example, OutType.B3 (2) shows the third out marker and restarts its animation.
        GameObject go = _listGoOut[(int)outType];
        go.SetActive(true);
        go.GetComponent<Animation>().Play(PlayMode.StopAll);
    }

    public void ShowBaseSafe()
    {
        _goSafe.SetActive(true);
        _goSafe.GetComponent<Animation>().Play(PlayMode.StopAll);
    }
    
    #region Button Event

    /// <summary>
    /// Each handler hides the menu before it starts a sequence, so no second play can be chosen
    /// until OnClickReset shows the menu again. The result is recorded before the BT starts, so
    /// ShowResultFinal can read it later.
    /// </summary>
    public void OnClickThrowStrike()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.STRIKE;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_THROW_STRIKE);
    }

    public void OnClickThrowBall()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.BALL;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_THROW_BALL);
    }
    
    public void OnClickHit()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.HIT;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_HIT);
    }

    public void OnClickDoubleHit()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.DOUBLE_HIT;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_DOUBLE_HIT);
    }

    public void OnClickTripleHit()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.TRIPLE_HIT;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_TRIPLE_HIT);
    }

    public void OnClickSteal()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.STEAL_BASE;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_STEAL);
    }

    public void OnClickFlyOut()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.OUT;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_FLY_OUT);
    }
    
    public void OnClickDoublePlay()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.DOUBLE_PLAY;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_DOUBLE_PLAY);
    }

    public void OnClickHomeRun()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.HOMERUN;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_HOMERUN);
    }

    public void OnClickBunt()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.SACRIFICE_BUNT;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_BUNT);
    }

    public void OnClickPickOff()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.PICK_OFF;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_PICK_OFF);
    }

    public void OnClickPitchOut()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.PITCH_OUT;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_PITCH_OUT);
    }

    public void OnClickWildPitch()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.WILD_PITCH;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_WILD_PITCH);
    }

    public void OnClickPitchOutFail()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.PITCH_OUT;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_PITCH_OUT_FAIL);
    }

    public void OnClickPickOffFail()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.PICK_OFF;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_PICK_OFF_FAIL);
    }

    public void OnClickBeanball()
    {
        _goMenu.SetActive(false);
        TempGamePlayManager.Instance.PitchingResult = PitchingResultType.DEAD_BALL;
        BTPlayManager.Instance.PlayBT(BTPlayManager.BT_TYPE.BT_PITCH_BEAN_BALL);
    }
    
    public void OnClickReset()
    {
        // Shows the menu again and rebuilds the players for the next play.
        _goMenu.SetActive(true);
        CoreResourceManager.Instance.SetPlayers();
    }

    public void OnClickCost()
    {
        // Passes the state object, the fourth out marker and the number 3 to the cost popup.
        PopupObtainer.Create(PopupObtainer.GOOD_TYPE.COST, _goState, _listGoOut[3], 3);
    }

    #endregion


    #region Private, Protected Methods

    void Awake()
    {
        // Calls Init in Awake, so every overlay is hidden before the first frame.
        Init();
    }
	
	void Start () 
    {
	}

	void Update () {
	
	}
	#endregion
}
