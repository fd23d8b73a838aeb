/*
 * Replays one team's hand from recorded match data, and the serialized team type chooses whether
 * the home or away values are read. Each turn, OnTurnReady fills up to five simple slots from the
 * replay message, starts a countdown without a callback and animates the cost icons. Later calls
 * stop the timer and spend the cost, record the result card, fly it from the slot holding a card
 * of the same name, and chain through tween callbacks to the cutscene, the fade or return, and the
 * ball play. SetResultTacticCard must run before MoveResultCard, because the move finds its slot
 * by the stored card's name.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDeckBoardReplay : CardDeckBoard
{
    [SerializeField]
    private TeamType _teamType;
    public TeamType TeamType
    {
        get { return _teamType; }
    }

    [SerializeField]
    private UILabel _lbLv;
    [SerializeField]
    protected AceSpriteChanger _sprChangerLv;

    [SerializeField]
    private UILabel _lbTeamName;

    [SerializeField]
    private AceTimer _timer;

    [SerializeField]
    private UILabel _lbCost;

    [SerializeField]
    private List<TacticCardSimpleSlot> _listTacticCardSimpleSlot = new List<TacticCardSimpleSlot>();

    [SerializeField]
    private List<CostIcon> _listCostIcon = new List<CostIcon>();

    /// <summary>
    /// Slot found by name in MoveResultCard; the return flight goes back to its position.
    /// </summary>
    private TacticCardSimpleSlot _selectedCardSimpleSlot;

    private int _currentCost = 0;

    /// <summary>
    /// Card stored by SetResultTacticCard; every later step of the result sequence reads its flags.
    /// </summary>
    private TacticCard _resultTacticCard;

    public override void Init()
    {
        base.Init();

        foreach (CostIcon icon in _listCostIcon)
        {
            icon.gameObject.SetActive(false);
        }

        int level = (_teamType == TeamType.HOME) ? GlobalData.Instance.ReplayTotalData.convertedDeckData.HomeTeamLv : GlobalData.Instance.ReplayTotalData.convertedDeckData.AwayTeamLv;
        _lbLv.text = level.ToString();
        _sprChangerLv.SetSprite(string.Format("{0:000}", level));

        _lbTeamName.text = (_teamType == TeamType.HOME) ? GlobalData.Instance.ReplayTotalData.homeTeamName : GlobalData.Instance.ReplayTotalData.awayTeamName;

        foreach (TacticCardSimpleSlot slot in _listTacticCardSimpleSlot)
        {
            slot.gameObject.SetActive(false);
        }
        _selectedCardSimpleSlot = null;
    }

    public override void OnTurnReady(ReplaySCTurnStart replaySCTurnStart)
    {
        base.OnTurnReady();
        foreach (TacticCardSimpleSlot slot in _listTacticCardSimpleSlot)
        {
            slot.SetInfo(null);
        }
        int i = 0;
        foreach (TacticCard tacticCard in replaySCTurnStart.MyDrawCards)
        {
            if (i >= TacticCardNum)
            {
                break;
            }
            // Marks each card that gets a slot; draws past the fifth are left unmarked.
            tacticCard.IsShown = true;
            _listTacticCardSimpleSlot[i].SetInfo(tacticCard);
            ++i;
        }
        SetTimer();
        SetCost(replaySCTurnStart.RemainCost);
    }

    public override void OnTurnReady()
    {
        base.OnTurnReady();
    }

    public void SetAwayNextCard()
    {

    }

    public void SetTimer()
    {
        // Always uses decision_time_01. No callback is passed, because the replay never picks a
        // card on timeout.
        float delay = PlayerPrefManager.Instance.GetIntForKey("decision_time_01");
        _timer.SetTimer(delay);
    }

    public void StopTimer()
    {
        _timer.StopTimer();
    }

    public override void SetResultTacticCard(TacticCard resultCard)
    {
        _resultTacticCard = resultCard;
        // The recorded result ends the countdown before the card is drawn.
        StopTimer();
        _texCardResult.mainTexture = Resources.Load(_resultTacticCard.GetImageName()) as Texture;
        _lbCardResultCost.text = _resultTacticCard.Cost.ToString();
        string name = _resultTacticCard.Name;
        MetaAsset metaAsset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(name);
        if(metaAsset != null)
        {
            _lpCardResultName.Id = metaAsset.name;
        }
        _goEffect.SetActive(_resultTacticCard.UseType == TacticCardUseType.INSTANT);
    }
    /// <summary>
    /// Overridden as empty so that the base version, which reads the live play result, never runs
    /// for a replay.
    /// </summary>
    public override void SetResultTacticCard()
    {
    }
    public override void MoveResultCard()
    {
        _selectedCardSimpleSlot = null;
        // Picks the first slot whose card name equals the result's, and the loop stops at that
        // match. A match must exist, because the slot position is read below.
        foreach(TacticCardSimpleSlot slot in _listTacticCardSimpleSlot)
        {
            if(slot.TacticCard != null && _resultTacticCard.Name == slot.TacticCard.Name)
            {
                _selectedCardSimpleSlot = slot;
            }

            if (_selectedCardSimpleSlot != null)
            {
                break;
            }
        }

        _texCardResult.gameObject.SetActive(true);
        _tpCardResult.worldSpace = true;
        _tpCardResult.from = _selectedCardSimpleSlot.transform.position;
        _tpCardResult.to = _goResultCardTo.transform.position;
        _tpCardResult.eventReceiver = gameObject;
        _tpCardResult.callWhenFinished = "OnFinishMoveTacticCard";

        _tpCardResult.ResetToBeginning();
        _tpCardResult.enabled = true;
        _tpCardResult.PlayForward();

        _selectedCardSimpleSlot.gameObject.SetActive(false);
    }
    public override void OnFinishMoveTacticCard()
    {
        // Unlike the live boards, only this card's own effect flag decides whether the cutscene
        // plays.
        if(_resultTacticCard.IsActivateEffect)
        {
            _tsCardResult.eventReceiver = gameObject;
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
        if (_resultTacticCard.IsDestroy)
        {
            _tcCardResult.ResetToBeginning();
            _tcCardResult.enabled = true;
            _tcCardResult.PlayForward();
            // The same icon rule as the live board applies; for example, 2 left and a refund of 1
            // tweens icon 2.
            if (_resultTacticCard.IsActivateEffect == false && _returnCost > 0)
            {
                PopupObtainer.Create(PopupObtainer.GOOD_TYPE.COST, _tcCardResult.gameObject, _lbCost.gameObject, _returnCost);

                int currentCost = _currentCost;
                _currentCost += _returnCost;

                for (int i = 0; i < _returnCost; i++)
                {
                    _listCostIcon[currentCost + i].PlayTween(0.1f * i);
                }
                _lbCost.text = _currentCost.ToString();
            }
        } else
        {
            // Kept cards fly back to the slot they came from, and the cleared callback keeps the
            // move from restarting the sequence.
            _tpCardResult.worldSpace = true;
            _tpCardResult.from = _tpCardResult.transform.position;
            _tpCardResult.to = _selectedCardSimpleSlot.transform.position;
            _tpCardResult.callWhenFinished = null;

            _tpCardResult.ResetToBeginning();
            _tpCardResult.enabled = true;
            _tpCardResult.PlayForward();
        }
        StartCoroutine(OnFinishCardResult());
    }

    public override void ShowCutScene()
    {
        _texCardCutScene.mainTexture = Resources.Load(_resultTacticCard.GetImageName()) as Texture;
        _animCutScene.gameObject.SetActive(true);
        // Four clips are possible: the team side chooses home or away, and INSTANT chooses the
        // clip ending in 1 over the one ending in 0.
        if (_resultTacticCard.UseType == TacticCardUseType.INSTANT)
        {
            if (_teamType == TeamType.HOME)
            {
                _animCutScene.Play("cutscene_home_1");
            }
            else
            {
                _animCutScene.Play("cutscene_away_1");
            }
        }
        else
        {
            if (_teamType == TeamType.HOME)
            {
                _animCutScene.Play("cutscene_home_0");
            }
            else
            {
                _animCutScene.Play("cutscene_away_0");
            }
        }
    }

    public override void OnSelectCard(TacticCard tacticCard)
    {
        // Enlarges the first slot whose card name matches. Every slot checked before the match
        // must hold a card, since its name is read directly.
        foreach(TacticCardSimpleSlot slot in _listTacticCardSimpleSlot)
        {
            if (slot.TacticCard.Name.Equals(tacticCard.Name))
            {
                slot.ScaleCard();
                break;
            }
        }
        _timer.StopTimer();

        // Spends the cost immediately with no tween; for example, 4 left and a card costing 1
        // leaves icons 0 to 2 on.
        _currentCost -= tacticCard.Cost;
        foreach (CostIcon cost in _listCostIcon)
        {
            cost.gameObject.SetActive(false);
        }

        for (int i = 0; i < _currentCost; i++)
        {
            _listCostIcon[i].gameObject.SetActive(true);
        }
        _lbCost.text = _currentCost.ToString();
    }

    public override void HideTacticCards()
    {
        foreach (TacticCardSimpleSlot slot in _listTacticCardSimpleSlot)
        {
            slot.gameObject.SetActive(false);
        }
    }

    public void SetCost(int remainCost)
    {
        // Keeps last turn's icons and tweens only the gain, rebuilding from zero when the cost
        // went down. Example: going from 1 to 4 tweens icons 1, 2 and 3 with delays 0, 0.1 and
        // 0.2.
        int lastCost = _currentCost;
        _currentCost = remainCost;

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

        if (costUp < 0)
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

    void Start () {
		
	}
	
	void Update () {
		
	}
}
