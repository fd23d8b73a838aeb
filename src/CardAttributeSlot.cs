/*
 * Fills one stat row of a card info view with the stat's name key, icon, its value at the given
 * one-based level, a background colour chosen by the row flag, and, when upgrading is allowed and
 * the next level's value differs, that next value. The current value is read from stats[level -
 * 1].
 */
using UnityEngine;

public class CardAttributeSlot : MonoBehaviour
{
    [SerializeField]
    private UISprite _sprInfoImg;
    [SerializeField]
    private AceLabelParser _lpInfoName;
    [SerializeField]
    private UILabel _lbInfoValue;
    [SerializeField]
    private GameObject _goUpgradeNoti;
    [SerializeField]
    private UILabel _lbUpgradedValue;
    [SerializeField]
    private AceColorChanger _ccSlotBgColor;

    public void SetInfo(DuelCardStatFeature statFeature, int level, bool isUpgradable, bool isEvenRow)
    {
        _lpInfoName.Id = statFeature.name.name;
        _lbInfoValue.text = statFeature.stats[level - 1].ToString();
        _ccSlotBgColor.SetColor(isEvenRow == true ? 0 : 1);
        _sprInfoImg.spriteName = statFeature.name.imageName;

        if (isUpgradable == true)
        {
            var nextLevel = level + 1;
            // When isUpgradable is true, stats must also hold an entry at index level. Equal
            // values hide the notice: stats {5, 5, 8} at level 1 compares 5 with 5, so no upgrade
            // value is shown.
            if(statFeature.stats[level-1] != statFeature.stats[nextLevel-1])
            {
                _goUpgradeNoti.SetActive(true);
                _lbUpgradedValue.text = statFeature.stats[nextLevel - 1].ToString();
            }
            else
            {
                _goUpgradeNoti.SetActive(false);
            }
        }
        else
        {
            _goUpgradeNoti.SetActive(false);
        }

        // Attributes containing PF or CR get a percent sign on both labels. The upgraded label
        // gets the sign even when its notice is hidden.
        if (statFeature.attribute.Contains("PF") == true || statFeature.attribute.Contains("CR") == true)
        {
            _lbInfoValue.text += "%";
            _lbUpgradedValue.text += "%";
        }
    }
}
