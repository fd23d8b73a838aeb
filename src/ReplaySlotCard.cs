/*
 * Shows one tactic card in a replay entry: its image loaded from Resources, its level as "Lv."
 * plus the number, and the effect object only for INSTANT cards.
 */
using UnityEngine;

public class ReplaySlotCard : MonoBehaviour {

	[SerializeField]	UITexture	_texCardImage;
    [SerializeField]    UILabel _lbLv;
    [SerializeField] GameObject _goEffect;

    DeckUnit	  _deckUnit;
	int			  _lv;

	public void SetInfo(TacticCard card) {
		_texCardImage.mainTexture = Resources.Load(card.GetImageName()) as Texture;
        _lbLv.text = "Lv." + card.Lv;

        _goEffect.SetActive(card.UseType == TacticCardUseType.INSTANT);
	}
}
