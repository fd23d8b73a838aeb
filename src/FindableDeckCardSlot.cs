/*
 * Read-only card tile for a card that can be found. It shows the card's image, name and cost at
 * level 1, and opens the card info popup for level 1 when tapped.
 */
using UnityEngine;

public class FindableDeckCardSlot : MonoBehaviour
{
	public MetaAsset CardAsset { get { return _cardAsset; } }

	private MetaAsset _cardAsset;

	[SerializeField] private UITexture _texCardImage;
	[SerializeField] private AceSpriteChanger _spcCost;
	[SerializeField] private UILabel _lbCost;
	[SerializeField] private AceLabelParser _lpCardName;

	public void SetInfo(MetaAsset cardAsset)
	{
		_cardAsset = cardAsset;

		// Cost is read at level 1 because this tile has no owned-level data.
		_lbCost.text = _cardAsset.GetStat(GameConstant.costStatAttr, 1).ToString();
		_texCardImage.mainTexture = Resources.Load(_cardAsset.imgName) as Texture;
		_lpCardName.Id = _cardAsset.name;
	}

	public void OnClickedShowCardInfo()
	{
		PopupTacticCardInfo.Create(_cardAsset, 1, true, true);
	}
}
