/*
 * Shows a tactic card as a smaller slot whose cost label, eye mark, disable sprite and single
 * scale/position tween pair may be unassigned, so each use of them is guarded. SetInfo hides the
 * slot when the card is null or not shown; otherwise it fills the slot and applies availability
 * through SetEnable. ScaleCard plays the tween pair and UnScaleCard undoes it.
 */
using UnityEngine;

public class TacticCardSimpleSlot : MonoBehaviour
{
	[SerializeField] private UITexture _texCard;

	[SerializeField] private AceLabelParser _lpCardName;

    [SerializeField] private UISprite _sprDisable;

	[SerializeField] private UILabel _lbCost;

	[SerializeField] private TweenScale _tsSlot;
	[SerializeField] private TweenPosition _tpSlot;

	[SerializeField] private GameObject _goEffect;

	[SerializeField] private UISprite _sprEyeMark;

    private Vector3 _vecInitialPos;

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

    private Color _colorGrey = new Color( 128f / 255f, 128f / 255f, 128f / 255f );
	private Color _colorWhite = new Color(1f, 1f, 1f);

	public void SetInfo(TacticCard tacticCard)
    {

        if( _vecInitialPos == Vector3.zero )
        {
            _vecInitialPos = transform.localPosition;
        }

        UnScaleCard();

        // Cards with IsShown false are hidden like a null card, so only shown cards reach the code
        // below.
        if( tacticCard == null || tacticCard.IsShown == false )
        {
            gameObject.SetActive( false );
            return;
        }

        gameObject.SetActive( true );

        _tacticCard = tacticCard;
		SetEnable(tacticCard.IsAvailable, true);

        string imageName = tacticCard.IsShown == true? tacticCard.GetImageName() : "card_0";
		_texCard.mainTexture = Resources.Load(imageName) as Texture;

		_goEffect.SetActive( _tacticCard.UseType == TacticCardUseType.INSTANT );
		if( _sprEyeMark != null )
		{
			_sprEyeMark.gameObject.SetActive( false );
		}

		MetaAsset asset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset( _tacticCard.Name );
		if( asset != null )
		{
			_lpCardName.Id = asset.name;
		}

		if( _lbCost != null )
		{
        	_lbCost.text = tacticCard.Cost.ToString();
		}
		
		Debug.LogError( tacticCard.Name + " " + tacticCard.Cost );
	}

	public void SetEnable(bool isEnable, bool isGrey = true)
    {
		// Without a disable sprite the call does nothing, leaving IsEnable and the texture tint
		// unchanged.
		if( _sprDisable == null )
		{
			return;
		}
        _isEnable = isEnable;
        _sprDisable.gameObject.SetActive(!_isEnable);
        _texCard.color = (_isEnable || !isGrey) ? _colorWhite : _colorGrey;
	}

	public void ScaleCard()
	{
		if( _tsSlot == null || _tpSlot == null )
		{
			return;
		}
		_tsSlot.ResetToBeginning();
		_tsSlot.enabled = true;
		_tsSlot.PlayForward();

		_tpSlot.ResetToBeginning();
		_tpSlot.enabled = true;
		_tpSlot.PlayForward();

	}

	public void UnScaleCard()
	{
		// If either tween is missing, the transform is not reset either, so the slot keeps its
		// current scale and position.
		if( _tsSlot == null || _tpSlot == null )
		{
			return;
		}

		_tsSlot.enabled = false;
		_tpSlot.enabled = false;

		transform.localScale = Vector3.one;
		transform.localPosition = _vecInitialPos;
	}

    void Awake()
    {
        _vecInitialPos = transform.localPosition;
		// Runs after the position is saved, so the reset restores the placement the slot started
		// with.
		UnScaleCard();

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
