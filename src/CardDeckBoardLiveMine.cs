/*
 * Drives the local player's hand during a live match. Each turn it fills up to five button slots
 * from the turn-start message, starts a countdown whose length depends on earlier timeouts, and
 * animates the cost icons. A card is chosen by tapping a slot twice or by the timer picking the
 * first slot; OnDecideCard then locks the slots, spends the cost and sends the play after a short
 * delay. When the play result arrives, MoveResultCard flies the card to the board, and tween
 * callbacks carry on to the cutscene, the fade or return, and the ball play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardDeckBoardLiveMine : CardDeckBoard
{
    [SerializeField]
    private AceTimer _timer;

    [SerializeField]
    private List<TacticCardBtnSlot> _listTacticCardBtnSlot = new List<TacticCardBtnSlot>();

    [SerializeField]
    private UILabel _lbCost;
    [SerializeField]
    private List<CostIcon> _listCostIcon = new List<CostIcon>();

    [SerializeField]
    private UISprite _sprEmoticonBG;

    /// <summary>
    /// Slot of the currently highlighted card. OnSelectCard sets it, and MoveResultCard,
    /// OnReturnResultCard and SendPlay read it later, so it must stay set until the result
    /// animation ends.
    /// </summary>
    private TacticCardBtnSlot _selectedCardBtnSlot;

    /// <summary>
    /// Counts consecutive turns that ended by timeout. SetTimer uses it to pick the decision time,
    /// and a manual decision resets it to zero.
    /// </summary>
    private int _timeOutCount = 0;

    /// <summary>
    /// Set by OnDecideCard and cleared each turn, so a timer that fires after a decision does
    /// nothing.
    /// </summary>
    private bool _decideCard = false;

    /// <summary>
    /// Cost the icons and label currently show. SetCost compares it with the new remain cost to
    /// decide which icons to animate.
    /// </summary>
    private int _currentCost = 0;

    private bool _isOpenEmoticon = false;

    public override void Init()
    {
        base.Init();

        foreach (TacticCardBtnSlot slot in _listTacticCardBtnSlot)
        {
            slot.gameObject.SetActive(false);
        }

        foreach (CostIcon icon in _listCostIcon)
        {
            icon.gameObject.SetActive(false);
        }
        _selectedCardBtnSlot = null;

        _animCutScene.gameObject.SetActive(false);

        _isOpenEmoticon = false;
        CloseEmoticon();
    }

    public override void OnTurnReady()
    {
        base.OnTurnReady();
        foreach (TacticCardBtnSlot slot in _listTacticCardBtnSlot)
        {
            slot.SetInfo(null);
        }
        int i = 0;
        // Only the first TacticCardNum draws get a slot; slots that are not reached keep the null
        // info set above.
        foreach (TacticCard tacticCard in GamePlayManager.Instance.TurnStartMsg.MyDrawCards)
        {
            if (i >= TacticCardNum)
            {
                break;
            }
            _listTacticCardBtnSlot[i].SetInfo(tacticCard);
            ++i;
        }
        _selectedCardBtnSlot = null;
        _decideCard = false;

        _animCutScene.gameObject.SetActive(false);
        SetTimer();
        SetCost();

        // A new warning coroutine is started each turn, and it ends once the timer stops counting.
        StartCoroutine(WarningTimeOut());
    }   

    public void SetTimer()
    {
        float delay = 0;
        // Example: with no timeouts the key decision_time_01 is read, after one timeout
        // decision_time_02, and after two or more decision_time_03. The stored int becomes the
        // countdown length, with OnFinishTimer as the callback.
        if (_timeOutCount <= 0)
        {
            delay = PlayerPrefManager.Instance.GetIntForKey("decision_time_01");
        }
        else if (_timeOutCount == 1)
        {
            delay = PlayerPrefManager.Instance.GetIntForKey("decision_time_02");
        } else
        {
            delay = PlayerPrefManager.Instance.GetIntForKey("decision_time_03");
        }
        _timer.SetTimer(delay, OnFinishTimer);
    }

    public void OnFinishTimer()
    {
        // If a card was already decided this turn, the expiry comes after the player's choice, so
        // no automatic pick is made.
        if (_decideCard)
        {
            return;
        }
        _timeOutCount++;
        // The automatic choice is always the first slot. It is selected and decided like a manual
        // pick, but the timeout count stays raised.
        OnSelectCard(_listTacticCardBtnSlot[0]);
        OnDecideCard();
    }

    public override void SetResultTacticCard()
    {
        base.SetResultTacticCard();
    }
    public override void MoveResultCard()
    {
        _texCardResult.gameObject.SetActive(true);
        _tpCardResult.worldSpace = true;
        // The move starts from the chosen button's world position, so a card must have been
        // decided first. The slot is hidden below so only the flying copy shows.
        _tpCardResult.from = _selectedCardBtnSlot.transform.position;
        _tpCardResult.to = _goResultCardTo.transform.position;
        _tpCardResult.eventReceiver = gameObject;
        // NGUI sends this message to this object when the move ends, which continues the result
        // sequence.
        _tpCardResult.callWhenFinished = "OnFinishMoveTacticCard";

        _tpCardResult.ResetToBeginning();
        _tpCardResult.enabled = true;
        _tpCardResult.PlayForward();

        _selectedCardBtnSlot.gameObject.SetActive(false);
    }

    public override void OnFinishMoveTacticCard()
    {
        // The scale tween and cutscene play only when my card took effect and the opponent's did
        // not. In every other case the sequence goes straight to the return step.
        if (GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.IsActivateEffect && !GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.IsActivateEffect)
        {
            _tsCardResult.eventReceiver = gameObject;
            // OnReturnResultCard runs when the scale tween finishes, after the cutscene has
            // started.
            _tsCardResult.callWhenFinished = "OnReturnResultCard";

            _tsCardResult.ResetToBeginning();
            _tsCardResult.enabled = true;
            _tsCardResult.PlayForward();

            ShowCutScene();
        } else
        {
            OnReturnResultCard();
        }
    }

    public override void OnReturnResultCard()
    {
        // Destroyed cards fade out with the color tween; kept cards fly back to their button.
        if (GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.IsDestroy)
        {
            _tcCardResult.ResetToBeginning();
            _tcCardResult.enabled = true;
            _tcCardResult.PlayForward();
            // The refund applies only to a destroyed card that did not take effect. Example: with
            // a cost of 2 and a refund of 3, icons 2, 3 and 4 tween with delays 0, 0.1 and 0.2, so
            // the icon list must hold at least cost plus refund entries.
            if (GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.IsActivateEffect == false && GamePlayManager.Instance.PlayResultMsg.ReturnCost > 0)
            {
                PopupObtainer.Create(PopupObtainer.GOOD_TYPE.COST, _tcCardResult.gameObject, _lbCost.gameObject, GamePlayManager.Instance.PlayResultMsg.ReturnCost);

                int currentCost = _currentCost;
                _currentCost += GamePlayManager.Instance.PlayResultMsg.ReturnCost;

                for (int i = 0; i < GamePlayManager.Instance.PlayResultMsg.ReturnCost; i++)
                {
                    _listCostIcon[currentCost + i].PlayTween(0.1f * i);
                }
                _lbCost.text = _currentCost.ToString();
            }
        } else if (GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.IsDestroy == false)
        {
            _tpCardResult.worldSpace = true;
            _tpCardResult.from = _tpCardResult.transform.position;
            _tpCardResult.to = _selectedCardBtnSlot.transform.position;
            // Clearing the callback stops the return flight from calling OnFinishMoveTacticCard
            // again.
            _tpCardResult.callWhenFinished = null;

            _tpCardResult.ResetToBeginning();
            _tpCardResult.enabled = true;
            _tpCardResult.PlayForward();
        }
        // This runs on both branches, so the ball play follows every result.
        StartCoroutine(OnFinishCardResult());
    }

    public override void ShowCutScene()
    {
        _texCardCutScene.mainTexture = Resources.Load(GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.GetImageName()) as Texture;
        _animCutScene.gameObject.SetActive(true);
        if (GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.UseType == TacticCardUseType.INSTANT)
        {
            _animCutScene.Play("cutscene_home_1");
        } else
        {
            _animCutScene.Play("cutscene_home_0");
        }
    }
    public override void OnClickCard(TacticCardBtnSlot cardSlot)
    {
        // The first tap on a slot selects it with a light haptic. A second tap on the slot that is
        // already selected decides it and resets the timeout count.
        if(_selectedCardBtnSlot == null || _selectedCardBtnSlot != cardSlot)
        {
            VibrationPlayer.Instance.HapticImpactLight();
            OnSelectCard(cardSlot);
        } else
        {
            VibrationPlayer.Instance.HapticNotiSuccess();
            _timeOutCount = 0;
            OnDecideCard();
        }
    }


    public override void OnSelectCard(TacticCardBtnSlot cardSlot)
    {
        // Reselecting the same slot is ignored. Otherwise every slot is collapsed before the new
        // one is expanded, and passing null simply clears them all.
        if (_selectedCardBtnSlot == cardSlot)
        {
            return;
        }
        _selectedCardBtnSlot = cardSlot;
        foreach (TacticCardBtnSlot slot in _listTacticCardBtnSlot)
        {
            slot.ShowDesc(false);
            slot.UnScaleCard();
        }

        if (_selectedCardBtnSlot != null)
        {
            _selectedCardBtnSlot.ShowDesc(true);
            _selectedCardBtnSlot.SelectCard();
        }
    }

    public override void OnDecideCard()
    {
        // Without a selection the call does nothing, and the timer and cost are left untouched.
        if (_selectedCardBtnSlot == null)
        {
            return;
        }
        // The chosen slot plays its decide animation, all other slots are disabled with the second
        // flag set, and every description is hidden.
        foreach (TacticCardBtnSlot slot in _listTacticCardBtnSlot)
        {
            if(_selectedCardBtnSlot == slot)
            {
                slot.SetEnable(false);
                slot.DecideCard();
            } else
            {
                slot.SetEnable(false, true);
            }
            slot.ShowDesc(false);
        }

        _timer.StopTimer();
        _decideCard = true;

        // The spent cost is shown at once, with no tween: the first _currentCost icons are
        // switched on and the rest off. Example: with 5 left, a card costing 2 leaves icons 0 to 2
        // visible.
        _currentCost -= _selectedCardBtnSlot.TacticCard.Cost;

        foreach(CostIcon cost in _listCostIcon)
        {
            cost.gameObject.SetActive(false);
        }

        for (int i = 0; i < _currentCost; i++)
        {
            _listCostIcon[i].gameObject.SetActive(true);
        }
        _lbCost.text = _currentCost.ToString();

        StartCoroutine(SendPlay());
        SoundPlayer.Instance.Play(SoundPlayer.SOUND.CARD_DECIDE);
    }

    public IEnumerator SendPlay()
    {
        // The 0.6 second delay lets the decide animation and sound play before the play is sent;
        // the slot is read after the wait.
        yield return new WaitForSeconds(0.6f);
        GamePlayManager.Instance.SendPlay(_selectedCardBtnSlot.TacticCard);
    }

    public void SetCost()
    {
        // The icons from last turn are shown again, and only the gain is animated. Example: last 3
        // and remain 5 shows icons 0 to 2 and tweens 3 and 4. Remain 2 after 3 hides all icons and
        // tweens 0 and 1 from scratch. An equal value plays no tween.
        int lastCost = _currentCost;
        _currentCost = GamePlayManager.Instance.TurnStartMsg.RemainCost;

        foreach (CostIcon cost in _listCostIcon)
        {
            cost.gameObject.SetActive(false);
        }

        for (int i = 0; i < lastCost; i++)
        {
            _listCostIcon[i].gameObject.SetActive(true);
        }
        int costUp = _currentCost - lastCost;
        int startIndex = lastCost;

        if(costUp < 0)
        {
            foreach (CostIcon cost in _listCostIcon)
            {
                cost.gameObject.SetActive(false);
            }

            startIndex = 0;
            costUp = _currentCost;
        }

        for (int i = 0; i < costUp; i++)
        {
            _listCostIcon[startIndex + i].PlayTween(0.1f * i);
        }
        _lbCost.text = _currentCost.ToString();
    }

    public void OnClickEmoticon()
    {
        // Toggles the emoticon panel, with _isOpenEmoticon tracking its state.
        if(_isOpenEmoticon == false)
        {
            OpenEmoticon();
        } else
        {
            CloseEmoticon();
        }
    }

    public override void OpenEmoticon()
    {
        _sprEmoticonBG.gameObject.SetActive(true);
        _isOpenEmoticon = true;
    }

    public override void CloseEmoticon()
    {
        _sprEmoticonBG.gameObject.SetActive(false);
        _isOpenEmoticon = false;
    }

    public override void ShowEmoticon(int index)
    {
        base.ShowEmoticon(index);
        // Picking an emoticon also closes the selection panel.
        CloseEmoticon();
    }

    public override void HideTacticCards()
    {
        foreach(TacticCardBtnSlot slot in _listTacticCardBtnSlot)
        {
            slot.gameObject.SetActive(false);
        }
    }

    IEnumerator WarningTimeOut()
    {
        if(_timer == null)
        {
            yield return 0;
        }
        // Once a second while the timer counts, it alerts with a haptic and a sound whenever the
        // remaining time is 4 or less.
        while (_timer.IsCounting())
        {
            if(_timer.GetRemainTime() <= 4)
            {
                VibrationPlayer.Instance.HapticNotiWarning();
                SoundPlayer.Instance.Play(SoundPlayer.SOUND.TIMER_ALERT);
            }    
            yield return new WaitForSeconds(1);
        }
    }

    void Start () {
		
	}
	
	void Update () {
		
	}
}
