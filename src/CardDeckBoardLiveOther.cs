/*
 * Shows the opponent's side in a live match. Init fills the level, rating and team name from the
 * match data and hides the simple card slots, which nothing in this class fills. When a play
 * result arrives, SetResultTacticCard loads the opponent's used card, and MoveResultCard flies it
 * from a fixed source point to the board. Tween callbacks then continue to the cutscene, and then
 * to a fade or to a flight back to that point. Refunds only show a popup here; no cost icons are
 * tracked.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDeckBoardLiveOther : CardDeckBoard
{
    [SerializeField]
    private UILabel _lbLv;
    [SerializeField]
    protected AceSpriteChanger _sprChangerLv;

    [SerializeField]
    protected UILabel _lbElo;
    [SerializeField]
    protected AceSpriteChanger _sprChangerElo;

    [SerializeField]
    private UILabel _lbTeamName;

    [SerializeField]
    private GameObject _goResultCardFrom;

    [SerializeField]
    private List<TacticCardSimpleSlot> _listTacticCardSimpleSlot = new List<TacticCardSimpleSlot>();

    public override void Init()
    {
        base.Init();

        _lbLv.text = GlobalData.Instance.MatchSuccess.OpponentTeamLv.ToString();
        // The level is zero-padded to three digits for the sprite name; for example, level 7 gives
        // 007.
        _sprChangerLv.SetSprite(string.Format("{0:000}", GlobalData.Instance.MatchSuccess.OpponentTeamLv));

        _lbElo.text = GlobalData.Instance.MatchSuccess.OpponentELO.ToString();
        // The rating's sprite index is zero-padded to two digits; for example, index 3 gives 03.
        _sprChangerElo.SetSprite(string.Format("{0:00}", AceUtil.Instance.GetEloSpriteIndex(GlobalData.Instance.MatchSuccess.OpponentELO)));
            
        _lbTeamName.text = GlobalData.Instance.MatchSuccess.OpponentTeamName;

        foreach (TacticCardSimpleSlot slot in _listTacticCardSimpleSlot)
        {
            slot.gameObject.SetActive(false);
        }
        _animCutScene.gameObject.SetActive(false);
    }

    public override void OnTurnReady()
    {
        base.OnTurnReady();
        // Hides any cutscene left over from the previous turn.
        _animCutScene.gameObject.SetActive(false);
    }

    public override void SetResultTacticCard()
    {
        // Same steps as the base version, but reads the opponent's card from the play result.
        _texCardResult.mainTexture = Resources.Load(GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.GetImageName()) as Texture;
        MetaAsset metaAsset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.Name);
        if (metaAsset != null)
        {
            _lpCardResultName.Id = metaAsset.name;
        }
        _goEffect.SetActive(GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.UseType == TacticCardUseType.INSTANT);
        _lbCardResultCost.text = GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.Cost.ToString();
    }

    public override void MoveResultCard()
    {
        _texCardResult.gameObject.SetActive(true);
        _tpCardResult.worldSpace = true;
        // The opponent's hand has no slots here, so the card starts from a fixed anchor.
        _tpCardResult.from = _goResultCardFrom.transform.position;
        _tpCardResult.to = _goResultCardTo.transform.position;
        _tpCardResult.eventReceiver = gameObject;
        _tpCardResult.callWhenFinished = "OnFinishMoveTacticCard";


        _tpCardResult.ResetToBeginning();
        _tpCardResult.enabled = true;
        _tpCardResult.PlayForward();
    }
    public override void OnFinishMoveTacticCard()
    {
        // Mirror of the local board's rule: the cutscene plays only when the opponent's card took
        // effect and mine did not.
        if (GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.IsActivateEffect && !GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.IsActivateEffect)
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
        if (GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.IsDestroy)
        {
            _tcCardResult.ResetToBeginning();
            _tcCardResult.enabled = true;
            _tcCardResult.PlayForward();
            if (GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.IsActivateEffect == false && GamePlayManager.Instance.PlayResultMsg.ReturnCost > 0)
            {
                // The refund popup flies toward the source anchor instead of a cost label.
                PopupObtainer.Create(PopupObtainer.GOOD_TYPE.COST, _tcCardResult.gameObject, _goResultCardFrom, GamePlayManager.Instance.PlayResultMsg.ReturnCost);
            }
        } else if (GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.IsDestroy == false)
        {
            _tpCardResult.worldSpace = true;
            _tpCardResult.from = _tpCardResult.transform.position;
            // Kept cards fly back to the anchor. With no callback the sequence ends here, and this
            // class does not start OnFinishCardResult.
            _tpCardResult.to = _goResultCardFrom.transform.position;
            _tpCardResult.callWhenFinished = null;

            _tpCardResult.ResetToBeginning();
            _tpCardResult.enabled = true;
            _tpCardResult.PlayForward();
        }
    }

    public override void ShowCutScene()
    {
        _texCardCutScene.mainTexture = Resources.Load(GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.GetImageName()) as Texture;
        _animCutScene.gameObject.SetActive(true);
        // INSTANT cards play the away clip ending in 1; all other cards play the one ending in 0.
        if (GamePlayManager.Instance.PlayResultMsg.OpponentUseTacticCard.UseType == TacticCardUseType.INSTANT)
        {
            _animCutScene.Play("cutscene_away_1");
        }
        else
        {
            _animCutScene.Play("cutscene_away_0");
        }
    }

    void Start () {
		
	}
	
	void Update () {
		
	}
}
