/*
 * Base board for one side's tactic-card UI in a match. It owns the result-card widget with its
 * position, scale and color tweens, the cutscene and the emoticon slots, and leaves most turn
 * steps as empty virtual hooks for subclasses. Init hides the result card and emoticons, and
 * OnTurnReady resets the tweens between turns. Subclasses chain MoveResultCard,
 * OnFinishMoveTacticCard and OnReturnResultCard through tween callbacks, and OnFinishCardResult
 * then hands control to PlayBall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardDeckBoard : MonoBehaviour
{
    /// <summary>
    /// Upper bound on how many drawn cards subclasses copy into their slots each turn; any further
    /// draws are skipped.
    /// </summary>
    protected const int TacticCardNum = 5;

    [SerializeField]
    protected UITexture _texCardResult;
    [SerializeField]
    protected AceLabelParser _lpCardResultName;
    [SerializeField]
    protected UILabel _lbCardResultCost;
    [SerializeField]
    protected TweenPosition _tpCardResult;
    [SerializeField]
    protected TweenScale _tsCardResult;
    [SerializeField]
    protected TweenColor _tcCardResult;
    [SerializeField]
    protected GameObject _goEffect;

    [SerializeField]
    protected GameObject _goResultCardTo;
    [SerializeField]
    protected List<EmoticonSlot> _listEmoticonSlot = new List<EmoticonSlot>();

    [SerializeField]
    protected UITexture _texCardCutScene;
    [SerializeField]
    protected Animation _animCutScene;
    [SerializeField]
    protected GameObject _goDecidedCardDest;
    public GameObject GoDecidedCardDest
    {
        get { return _goDecidedCardDest; }
    }
    /// <summary>
    /// Cost refunded when a destroyed card did not take effect. Only the replay board reads it, and
    /// it is set from outside through ReturnCost.
    /// </summary>
    protected int _returnCost = 0;
    public int ReturnCost
    {
        set { _returnCost = value; }
    }

    public virtual void Init()
    {
        _tpCardResult.enabled = false;
        _tsCardResult.enabled = false;
        _tcCardResult.enabled = false;
        _texCardResult.gameObject.SetActive(false);

        foreach(EmoticonSlot slot in _listEmoticonSlot)
        {
            slot.SetActive(false);
        }
    }

    public virtual void OnTurnReady(ReplaySCTurnStart replaySCTurnStart)
    {

    }

    public virtual void OnTurnReady()
    {
        // Turns the tweens off and rewinds scale and color so the next result card starts from its
        // initial look. The position tween is rewound by each MoveResultCard before it plays.
        _tpCardResult.enabled = false;
        _tsCardResult.enabled = false;
        _tcCardResult.enabled = false;

        _tsCardResult.ResetToBeginning();
        _tcCardResult.ResetToBeginning();
        _texCardResult.gameObject.SetActive(false);
    }

    public virtual void SetNextCard(List<TacticCard> listNextDrawCards)
    {
        
    }

    public virtual void SetResultTacticCard(TacticCard resultCard)
    {

    }

    public virtual void SetResultTacticCard()
    {
        // Shows the local player's card from the last play result: the image is loaded from
        // Resources by its image name, the label id comes from the meta asset and stays unchanged
        // when no asset matches, the effect object shows only for INSTANT cards, and the cost is
        // written to the label.
        _texCardResult.mainTexture = Resources.Load(GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.GetImageName()) as Texture;
        MetaAsset metaAsset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.Name);
        if (metaAsset != null)
        {
            _lpCardResultName.Id = metaAsset.name;
        }
        _goEffect.SetActive(GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.UseType == TacticCardUseType.INSTANT);
        _lbCardResultCost.text = GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.Cost.ToString();
    }

    public virtual void MoveResultCard(TacticCard resultCard)
    {

    }

    public virtual void MoveResultCard()
    {

    }

    public virtual void OnFinishMoveTacticCard()
    {

    }
    public virtual void OnReturnResultCard()
    {

    }

    public virtual void ShowCutScene()
    {
    }

    public virtual void OnClickCard(TacticCardBtnSlot cardSlot)
    {
    }

    public virtual void OnSelectCard(TacticCardBtnSlot cardSlot)
    {
    }
    public virtual void OnSelectCard(TacticCard tacticCard)
    {
    }

    public virtual void OnDecideCard()
    {
    }

    public virtual void OpenEmoticon()
    {

    }

    public virtual void CloseEmoticon()
    {

    }

    public IEnumerator OnFinishCardResult()
    {
        // The 0.7 second wait lets the result card's fade or return tween play before the main
        // game UI starts the ball play.
        yield return new WaitForSeconds(0.7f);
        GamePlayManager.Instance.UIMainGame.PlayBall();
    }

    public virtual void ShowEmoticon(int index)
    {
        // Hides every slot first so at most one emoticon shows. The index must lie within the slot
        // list or the indexer throws.
        foreach(EmoticonSlot slot in _listEmoticonSlot)
        {
            slot.SetActive(false);
        }
        _listEmoticonSlot[index].SetActive(true);
    }

    public virtual void HideTacticCards()
    {

    }

    void Start () {
		
	}
	
	void Update () {
		
	}
}
