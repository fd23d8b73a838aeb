/*
 * Fills one card on the home screen from a deck entry. It looks up the image and name by asset
 * code, reads cost at the player's owned level, and shows the effect object for cards with the
 * instant attribute.
 */
using UnityEngine;

public class HomeCard : MonoBehaviour
{
    [SerializeField] private UITexture _texCard;
    [SerializeField] private AceLabelParser _lpCardName;
    [SerializeField] private UILabel _lbCost;
    [SerializeField] private GameObject _goEffect;

    public void SetInfo(DeckUnit deckUnit)
    {
        Debug.LogError(deckUnit.assetCode + " " + deckUnit.no);
        string imgName = MetaInfoManager.Instance.GetMetaInfoAsset().GetAssetImgPath(deckUnit.assetCode);
        string name = MetaInfoManager.Instance.GetMetaInfoAsset().GetAssetName(deckUnit.assetCode);
        Debug.LogError(imgName + " " + name);
        _texCard.mainTexture = Resources.Load(imgName) as Texture;
        _lpCardName.Id = name;

        // The level is the attachment count of the level asset on the owned copy, so the card must
        // be in the inventory.
        int lv = GameContext.Instance.Inventory.GetOwnAsset(deckUnit.assetCode).GetAttachmentCnt(GameConstant.lvAssetCode);
        int cost = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(deckUnit.assetCode).GetStat(GameConstant.costStatAttr, lv);
        _lbCost.text = cost.ToString();

        bool isInstant = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(deckUnit.assetCode).HasAttribute(GameConstant.instantAssetAttr);
        _goEffect.SetActive(isInstant);
    }

    void Start()
    {

    }


    void Update()
    {

    }
}
