/*
 * Displays one deck card by looking up its image path, name key, level-dependent cost and instant
 * attribute from the asset metadata by the unit's asset code. A click opens the tactic card info
 * popup for that asset at the stored level. SetInfo must run before the click handler, because the
 * handler reads the stored deck unit and level.
 */
using UnityEngine;

public class CardSlot : MonoBehaviour
{
    [SerializeField]
    private UITexture _texCardImage;
    [SerializeField]
    private AceLabelParser _lpCardName;
    [SerializeField]
    private UILabel _lbCost;
    [SerializeField]
    private UILabel _lbLv;
    [SerializeField]
    private GameObject _goEffect;

    private DeckUnit _deckUnit;
    private int _lv;

    public void SetInfo(DeckUnit deckUnit, int lv)
    {
        _deckUnit = deckUnit;

        var imgPath = MetaInfoManager.Instance.GetMetaInfoAsset().GetAssetImgPath(_deckUnit.assetCode);
        var name = MetaInfoManager.Instance.GetMetaInfoAsset().GetAssetName(_deckUnit.assetCode);
        _texCardImage.mainTexture = Resources.Load(imgPath) as Texture;
        _lpCardName.Id = name;
        _lv = lv;
        _lbLv.text = "Lv." + lv.ToString();

        // Cost is the cost stat at the card's own level, so the same card can show a different
        // cost at another level.
        int cost = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(_deckUnit.assetCode).GetStat(GameConstant.costStatAttr, _lv);
        _lbCost.text = cost.ToString();

        bool isInstant = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(_deckUnit.assetCode).HasAttribute(GameConstant.instantAssetAttr);
        _goEffect.SetActive(isInstant);
    }

    public void OnClickedShowCardInfo()
    {
        var asset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(_deckUnit.assetCode);
        PopupTacticCardInfo.Create(asset, _lv, true, true);
    }
}
