/*
 * Shows one tactic card as a clickable, animated button. SetInfo fills the texture, name, cost and
 * description from a TacticCard, or hides the slot for null, and SetEnable greys out unavailable
 * cards. SelectCard and DecideCard play the first and second TweenScale/TweenPosition pair
 * gathered in Awake. UnScaleCard stops them and restores the saved scale and position. Clicks go
 * to the main game UI along with this slot.
 */
using UnityEngine;

public class TacticCardBtnSlot : MonoBehaviour
{
    [SerializeField] private UITexture _texCard;

    [SerializeField] private AceLabelParser _lpCardName;

    [SerializeField] private UISprite _sprDisable;

    [SerializeField] private GameObject _goDesc;
    [SerializeField] private UILabel _lbDesc;
    [SerializeField] private UILabel _lbCost;
    [SerializeField] private UISprite _sprEyeMark;

    [SerializeField] private GameObject _goEffect;

    private Vector3 _vecInitialPos;
    private TweenScale[] _arrayTS;
    private TweenPosition[] _arrayTP;

    private TacticCard _tacticCard;
    public TacticCard TacticCard{
        get{
            return _tacticCard;
        }
    }

    private bool _isEnable;
    public bool IsEnable
    {
        get
        {
            return _isEnable;
        }
    }
    
    private Color _colorGrey = new Color(128f / 255f, 128f / 255f, 128f / 255f);
    private Color _colorWhite = new Color(1f, 1f, 1f);

    public void SetInfo(TacticCard tacticCard)
    {
        // Retakes the saved position only while it is still Vector3.zero, such as when Awake read
        // it with the slot at the origin.
        if( _vecInitialPos == Vector3.zero )
        {
            _vecInitialPos = transform.localPosition;
        }

        // Stops any select or decide tween and puts the card back before the slot is reused, so a
        // hidden or refilled slot never keeps a half-played animation.
        ShowDesc( false );
        UnScaleCard();

        if( tacticCard == null )
        {
            _isEnable = false;
            gameObject.SetActive( false );
            return;
        }
        
        gameObject.SetActive( true );

        _tacticCard = tacticCard;
        SetEnable(tacticCard.IsAvailable, true);
        _texCard.mainTexture = Resources.Load(tacticCard.GetImageName()) as Texture;
        _lbCost.text = tacticCard.Cost.ToString();
        _lbDesc.text = tacticCard.GetDescription();
        ShowDesc( false );
        _goEffect.SetActive( _tacticCard.UseType == TacticCardUseType.INSTANT );
        _sprEyeMark.gameObject.SetActive( false );
        
        MetaAsset asset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset( _tacticCard.Name );
        if( asset != null )
        {
            _lpCardName.Id = asset.name;
        }
    }
	
    public void SetEnable(bool isEnable, bool isGrey = true)
    {
        _isEnable = isEnable;
        _sprDisable.gameObject.SetActive(!_isEnable);
        // Passing isGrey false keeps the texture white even when disabled: SetEnable(false, false)
        // shows the disable sprite but adds no grey tint.
        _texCard.color = (_isEnable || !isGrey) ? _colorWhite : _colorGrey;
    }

    public void SelectCard()
    {
        // Index 0 of each tween array is the select animation, and the arrays are only filled once
        // Awake has run.
        _arrayTS[0].ResetToBeginning();
        _arrayTS[0].enabled = true;
        _arrayTS[0].PlayForward();

        _arrayTP[0].ResetToBeginning();
        _arrayTP[0].enabled = true;
        _arrayTP[0].PlayForward();
    }

    public void DecideCard()
    {
        _arrayTS[1].ResetToBeginning();
        _arrayTS[1].enabled = true;
        _arrayTS[1].PlayForward();

        // The move uses world positions, from the slot's current spot to the decided-card
        // destination, so it works whatever parents the two objects have.
        _arrayTP[1].worldSpace = true;
        _arrayTP[1].from = transform.position;
        _arrayTP[1].to = GamePlayManager.Instance.UIMainGame.DeckBoardHome.GoDecidedCardDest.transform.position;
        _arrayTP[1].ResetToBeginning();
        _arrayTP[1].enabled = true;
        _arrayTP[1].PlayForward();
    }

    public void UnScaleCard()
    {
        foreach( TweenScale tween in _arrayTS )
        {
            tween.enabled = false;
        }

        foreach( TweenPosition tween in _arrayTP )
        {
            tween.enabled = false;
        }

        // Tweens are disabled first so they cannot overwrite the reset scale and position on their
        // next update.
        transform.localScale = Vector3.one;
        transform.localPosition = _vecInitialPos;
    }
	
    public void ShowDesc(bool isShown)
    {
        _goDesc.SetActive( isShown );
    }

    public void OnClickCardSlot()
    {
        GamePlayManager.Instance.UIMainGame.OnClickCard( this );
    }
  
    public void OnPressSlot()
    {
    }

    public void OnReleaseSlot()
    {
        
    }

    public void OnDragOverSlot()
    {
        
    }

    public void OnDragOutSlot()
    {
        
    }
 
    void Awake()
    {
        _vecInitialPos = transform.localPosition;
        
        // The order returned here fixes which tween is index 0 (select) and which is index 1
        // (decide); DecideCard needs at least two of each.
        _arrayTS = gameObject.GetComponents<TweenScale>();
        _arrayTP = gameObject.GetComponents<TweenPosition>();
        
        foreach( TweenScale tween in _arrayTS )
        {
            tween.enabled = false;
        }

        foreach( TweenPosition tween in _arrayTP )
        {
            tween.enabled = false;
        }
    }

	// Use this for init
	void Start()
    {
	}
	
	// Update is called once per frame
	void Update()
    {
	}
}
