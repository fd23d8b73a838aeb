/*
 * Full-screen popup showing a tactic card's image, name, cost, level, type, target, per-stat rows
 * and a description filled with stat values. There are two Create/SetInfo pairs, and both go
 * through PopupManager, which hands the created prefab to a lambda that calls SetInfo. The
 * owned-card path also fills growth info: the card count toward the next level, the upgrade price,
 * and which Use/Upgrade buttons show. It also stores callbacks that the button handlers run before
 * closing. The level-only path hides the count area and sets the button switch to None.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupTacticCardInfo : UIFullScreenPopup
{
    /// <summary>
    /// Callback type for the Use and Upgrade buttons. Either delegate may be null and is then
    /// skipped.
    /// </summary>
    public delegate void Delegator();

    [SerializeField]
    private AceLabelParser _lpTitleCardName;
    [SerializeField]
    private AceLabelChangerParser _lcpCardTarget;
    [SerializeField]
    private AceColorChanger _ccCardTarget;
    [SerializeField]
    private UILabel _lbCost;
    [SerializeField]
    private AceLabelParser _lpCardLv;
    [SerializeField]
    private AceLabelChangerParser _lcpCardType;
    [SerializeField]
    private AceSpriteChanger _sprChangerTypeBG;
    [SerializeField]
    private UILabel _lbCardDescription;
    [SerializeField]
    private UILabel _lbCardCount;
    [SerializeField]
    private UILabel _lbMaxLvCardCount;
    [SerializeField]
    private UILabel _lbUpgradePrice1;
    [SerializeField]
    private UILabel _lbUpgradePrice2;
    [SerializeField]
    private UITexture _texCardImage;
    [SerializeField]
    private UISprite _sprExpGauge;
    [SerializeField]
    private UISprite _sprUpgradable;
    [SerializeField]
    private UIGrid _gridCardInfo;
    [SerializeField]
    private AceSwitch _switchIsMaxLv;
    [SerializeField]
    private AceSwitch _switchButton;
    [SerializeField]
    private GameObject _goInstantEff;
    [SerializeField]
    private GameObject _goCardCountParent;
    [SerializeField]
    private GameObject _goCardAttributeSlot;

    private Delegator _useCardDelegator;
    private Delegator _upgradeCardDelegator;

    /// <summary>
    /// Owned-card entry point. The prefab name string must match the popup PopupManager loads, and
    /// the callbacks are kept until a button is clicked.
    /// </summary>
    public static void Create(MetaAsset cardAsset, InventoryAsset ownInfo, Delegator useCardDelegator = null, Delegator upgradeCardDelegator = null, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupTacticCardInfo", isAccumulate, hasDimmedLayer, (GameObject goPopup) =>
        {
            var popup = goPopup.GetComponent<PopupTacticCardInfo>();
            popup.SetInfo(cardAsset, ownInfo, useCardDelegator, upgradeCardDelegator);
        });
    }

    public void SetInfo(MetaAsset cardAsset, InventoryAsset ownInfo, Delegator useCardDelegator, Delegator upgradeCardDelegator)
    {
        _useCardDelegator = useCardDelegator;
        _upgradeCardDelegator = upgradeCardDelegator;

        // Upgradability is computed once here and passed down to the stat rows, so they know
        // whether to show next-level values.
        var isUpgradable = IsUpgradable(cardAsset, ownInfo);

        SetCardBasicInfo(cardAsset, ownInfo.GetLv(), isUpgradable);
        SetCardGrowthInfo(cardAsset, ownInfo);
    }

    /// <summary>
    /// A card can level up only when it is below max level and its owned count has reached the next
    /// level's requirement. For example, 12 owned with 10 needed returns true.
    /// </summary>
    private bool IsUpgradable(MetaAsset cardAsset, InventoryAsset ownInfo)
    {
        int currentLv = ownInfo.GetLv();
        var isMaxLv = cardAsset.IsMaxLv(currentLv);
        if (isMaxLv == true)
        {
            return false;
        }

        var currentCnt = ownInfo.GetCurrentCnt();
        var nextLvCnt = cardAsset.GetNextLvCnt(currentLv);
        return (currentCnt >= nextLvCnt);
    }

    /// <summary>
    /// Level-only entry point, used by CardSlot, with no inventory data. lv is one-based and
    /// defaults to 1.
    /// </summary>
    public static void Create(MetaAsset cardAsset, int lv = 1, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupTacticCardInfo", isAccumulate, hasDimmedLayer, (GameObject goPopup) =>
        {
            var popup = goPopup.GetComponent<PopupTacticCardInfo>();
            popup.SetInfo(cardAsset, lv);
        });
    }

    public void SetInfo(MetaAsset cardAsset, int lv)
    {
        SetCardBasicInfo(cardAsset, lv);

        // The delegates are never set on this path, so the Use and Upgrade handlers would only
        // close the popup.
        _goCardCountParent.SetActive(false);
        _switchButton.SetCase("None");
    }

    private void SetCardBasicInfo(MetaAsset cardAsset, int lv, bool isUpgradable = false)
    {
        _texCardImage.mainTexture = Resources.Load(cardAsset.imgName) as Texture;
        _lpTitleCardName.Id = cardAsset.name;
        _lbCost.text = cardAsset.GetStat(GameConstant.costStatAttr, lv).ToString();
        SetCardLv(lv);
        SetCardType(cardAsset);
        SetCardTarget(cardAsset);
        SetCardAttributeSlots(cardAsset, lv, isUpgradable);
        SetCardDescr(cardAsset, lv);
        _goInstantEff.SetActive(cardAsset.HasAttribute(GameConstant.instantAssetAttr));
    }

    private void SetCardType(MetaAsset cardAsset)
    {
        // Type stays 0 when neither the regular nor the instant attribute is present, and regular
        // wins when both are set. The same number selects the label and, zero-padded to two
        // digits, the background sprite: a type of 1 gives sprite 01.
        int cardType = 0;

        if (cardAsset.HasAttribute(GameConstant.regularAssetAttr) == true)
        {
            cardType = (int)TRANSFER_CARD_TYPE.NORMAL;
        }
        else if (cardAsset.HasAttribute(GameConstant.instantAssetAttr) == true)
        {
            cardType = (int)TRANSFER_CARD_TYPE.INSTANT;
        }       

        _lcpCardType.SetLabel(cardType);
        _sprChangerTypeBG.SetSprite(string.Format("{0:00}", cardType));
    }

    private void SetCardTarget(MetaAsset cardAsset)
    {
        // Target defaults to batter, and the all attribute takes priority over batter and pitcher.
        // The same int selects both the label and the colour.
        int target = (int)CARD_TARGET.BATTER;

        if (cardAsset.HasAttribute(GameConstant.allAssetAttr) == true)
        {
            target = (int)CARD_TARGET.ALL;
        }
        else if (cardAsset.HasAttribute(GameConstant.batterAssetAttr) == true)
        {
            target = (int)CARD_TARGET.BATTER;
        }
        else if (cardAsset.HasAttribute(GameConstant.pitcherAssetAttr) == true)
        {
            target = (int)CARD_TARGET.PITCHER;
        }

        _lcpCardTarget.SetLabel(target);
        _ccCardTarget.SetColor(target);
    }

    private void SetCardAttributeSlots(MetaAsset cardAsset, int lv, bool isUpgradable)
    {
        // slotNum always equals i. (slotNum / 2) % 2 pairs the rows: slots 0–1 get false, 2–3 get
        // true and 4–5 get false, so the background changes every two rows.
        var slotNum = 0;
        var list = cardAsset.GetStatFeatures();
        for (int i = 0; i < list.Count; i++)
        {
            // New slots are added to whatever the grid already holds; nothing here clears earlier
            // ones.
            var goCardAttributeSlot = Instantiate(_goCardAttributeSlot);
            goCardAttributeSlot.GetComponent<CardAttributeSlot>().SetInfo(list[i], lv, isUpgradable, (slotNum / 2) % 2 == 1);
            // Setting transform.parent keeps the world transform, so scale and position are reset
            // afterwards to grid-local values before Reposition lays the slots out.
            goCardAttributeSlot.transform.parent = _gridCardInfo.transform;
            goCardAttributeSlot.transform.localScale = Vector3.one;
            goCardAttributeSlot.transform.localPosition = Vector3.zero;

            slotNum++;
        }

        _gridCardInfo.Reposition();
    }

    public void SetCardDescr(MetaAsset cardAsset, int lv)
    {
        // The list returned by GetStatFeatures is sorted in place by descrOrder. Features with
        // descrOrder 0 or less are skipped, and the rest, at the given level, become the {0}, {1}…
        // arguments in that order.
        var statFeatures = cardAsset.GetStatFeatures();
        statFeatures.Sort(delegate (DuelCardStatFeature x, DuelCardStatFeature y)
          {
              return x.descrOrder.CompareTo(y.descrOrder);
          });
        var statFeatureList = new List<string>();
        for (int i = 0; i < statFeatures.Count; i++)
        {
            if (statFeatures[i].descrOrder <= 0)
            {
                continue;
            }

            statFeatureList.Add(statFeatures[i].stats[lv - 1].ToString());
        }

        var descr = DataParser.Instance.GetStringById(cardAsset.descr);
        if (statFeatureList.Count <= 0)
        {
            _lbCardDescription.text = descr;
        }
        else
        {
            // string.Format throws on a malformed format string, or one that references more
            // arguments than were supplied. In that case the unformatted description is shown
            // instead.
            try
            {
                _lbCardDescription.text = string.Format(descr, statFeatureList.ToArray());
            }
            catch (Exception)
            {
                _lbCardDescription.text = descr;
            }
        }
    }

    /// <summary>
    /// Use is offered only when the card isn't in the equipped deck. At max level only the owned
    /// count shows. Below max level the count toward the next level shows, together with either the
    /// upgrade marker and price or the fill gauge.
    /// </summary>
    private void SetCardGrowthInfo(MetaAsset cardAsset, InventoryAsset ownInfo)
    {
        int currentLv = ownInfo.GetLv();
        var isMaxLv = cardAsset.IsMaxLv(currentLv);
        if (isMaxLv == true)
        {
            _switchIsMaxLv.SetCase("maxLv");
            _lbMaxLvCardCount.text = ownInfo.GetCurrentCnt().ToString();
            if(GameContext.Instance.EquippedDeck.ExistDeck(cardAsset.assetCode) == true)
            {
                _switchButton.SetCase("None");
            }
            else
            {
                _switchButton.SetCase("Use");
            }
        }
        else
        {
            _switchIsMaxLv.SetCase("noMaxLv");
            var currentCnt = ownInfo.GetCurrentCnt();
            var nextLvCnt = cardAsset.GetNextLvCnt(currentLv);
            _lbCardCount.text =  currentCnt + "/" + nextLvCnt;
            if (currentCnt >= nextLvCnt)
            {
                _sprUpgradable.gameObject.SetActive(true);
                _sprExpGauge.gameObject.SetActive(false);
                SetUpgradePrice(cardAsset, currentLv);
                if (GameContext.Instance.EquippedDeck.ExistDeck(cardAsset.assetCode) == true)
                {
                    _switchButton.SetCase("OnlyUpgrade");
                }
                else
                {
                    _switchButton.SetCase("UseUpgrade");
                }
            }
            else
            {
                _sprUpgradable.gameObject.SetActive(false);
                _sprExpGauge.gameObject.SetActive(true);
                // The gauge is the owned/required ratio, so 3 of 10 fills 0.3. A requirement of 0
                // is mapped to an empty gauge.
                _sprExpGauge.fillAmount = (nextLvCnt == 0) ? 0 : (float)currentCnt / (float)nextLvCnt;
                if (GameContext.Instance.EquippedDeck.ExistDeck(cardAsset.assetCode) == true)
                {
                    _switchButton.SetCase("None");
                }
                else
                {
                    _switchButton.SetCase("Use");
                }
            }
        }
    }

    private void SetCardLv(int lv)
    {
        // The level is passed as argument {0} to the label's own format string.
        var lvFormat = _lpCardLv.GetLabelFormat();
        _lpCardLv.GetLabel().text = string.Format(lvFormat, lv);
    }

    private void SetUpgradePrice(MetaAsset cardAsset, int currentLv)
    {
        int nextLv = currentLv + 1;
        // The exchange id is built from the prefix, the card's level info id and the target level;
        // from level 3 the suffix is _4. The exchange must have at least one giveList entry, and
        // its count is shown on both price labels.
        string upgradeExchangeId = GameConstant.lvUpExchangePrefix + cardAsset.GetLvInfoId() + "_" + nextLv;
        var metaExange = MetaInfoManager.Instance.GetMetaInfoExchange().GetExchange(upgradeExchangeId);
        var assetCnt = metaExange.giveList[0];
        _lbUpgradePrice1.text = assetCnt.cnt.ToString();
        _lbUpgradePrice2.text = assetCnt.cnt.ToString();
    }

    /// <summary>
    /// The callback, if any, runs before PopupManager.RemovePopup is called without naming this
    /// popup.
    /// </summary>
    public void OnClickedUse()
    {
        if(_useCardDelegator != null)
        {
            _useCardDelegator();
        }
        PopupManager.Instance.RemovePopup();
    }

    public void OnClickedUpgrade()
    {
        if (_upgradeCardDelegator != null)
        {
            _upgradeCardDelegator();
        }
        PopupManager.Instance.RemovePopup();
    }
}
