/*
 * Shows a tactic card as a toggle-backed sprite, where unavailable cards start checked, dimmed and
 * covered; SetCheck, SetOptionNoneFalse and IsSelected drive and read the toggle.
 */
using UnityEngine;

public class TacticCardSlot : MonoBehaviour
{
    [SerializeField] private UISprite _sprCard;
    [SerializeField] private UISprite _sprRSP;
    [SerializeField] private UIToggle _toggle;
    [SerializeField] private UISprite _sprDisable;

    private TacticCard _tacticCard;
    public TacticCard TacticCard{
        get{
            return _tacticCard;
        }
    }
    

    private Color _colorGrey = new Color(128f / 255f, 128f / 255f, 128f / 255f);
    private Color _colorWhite = new Color(1f, 1f, 1f);

    public void SetInfo(TacticCard tacticCard)
    {
        if( tacticCard == null )
        {
            gameObject.SetActive( false );
            return;
        }
        
        gameObject.SetActive( true );

        _tacticCard = tacticCard;
        _sprDisable.gameObject.SetActive(!tacticCard.IsAvailable);
        // The toggle is checked exactly when the card is unavailable.
        _toggle.value = !tacticCard.IsAvailable;
        _sprCard.color = tacticCard.IsAvailable ? _colorWhite : _colorGrey;
        // The card image is looked up by sprite name in the sprite's atlas rather than loaded as a
        // texture.
        _sprCard.spriteName = tacticCard.GetImageName();
    }
	
    public void SetEnable(bool isEnable)
    {
        _sprDisable.gameObject.SetActive(!isEnable);
        _sprCard.color = isEnable ? _colorWhite : _colorGrey;
    }
	
    public void SetCheck(bool isCheck)
    {
		// Allowing no option first lets a grouped toggle be set to false; SetOptionNoneFalse turns
		// that back off.
		_toggle.optionCanBeNone = true;
        _toggle.value = isCheck;
    }

    public void SetOptionNoneFalse()
    {
        _toggle.optionCanBeNone = false;
    }
	
    public bool IsSelected()
    {
        return _toggle.value;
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
