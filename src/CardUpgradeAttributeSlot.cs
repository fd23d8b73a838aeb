/*
 * Shows one stat's value before and after a card level-up, plays the row's animation, and relays
 * the next step back to the owning upgrade popup. SetInfo stores the popup, so ShowNextStatInfo
 * must not run before it.
 */
using UnityEngine;

public class CardUpgradeAttributeSlot : MonoBehaviour
{
    [SerializeField]
    private Animation _anim;
    [SerializeField]
    private UISprite _sprInfoImg;
    [SerializeField]
    private AceLabelParser _lpInfoName;
    [SerializeField]
    private UILabel _lbPrevValue;
    [SerializeField]
    private UILabel _lbCurrentValue;

    private DuelCardStatFeature _statFeature;
    private int _lv;
    private PopupCardUpgrade _popupCardUpgrade;

    public void SetInfo(DuelCardStatFeature statFeature, int lv, PopupCardUpgrade popupCardUpgrade)
    {
        _statFeature = statFeature;
        _lv = lv;
        _popupCardUpgrade = popupCardUpgrade;

        _lpInfoName.Id = statFeature.name.name;
        // lv is the new one-based level, so stats[lv - 2] is the previous value and stats[lv - 1]
        // the current one. lv must therefore be at least 2: lv 3 shows stats[1] > stats[2].
        _lbPrevValue.text = _statFeature.stats[_lv - 2].ToString();
        _lbCurrentValue.text = "> " + _statFeature.stats[_lv - 1];

        if (statFeature.attribute.Contains("PF") == true || statFeature.attribute.Contains("CR") == true)
        {
            _lbPrevValue.text += "%";
            _lbCurrentValue.text += "%";
        }

        _sprInfoImg.spriteName = statFeature.name.imageName;
    }

    public void PlayAnim()
    {
        _anim.Play();
    }

    public void ShowNextStatInfo()
    {
        _popupCardUpgrade.ShowStatInfo();
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
