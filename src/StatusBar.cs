/*
 * Shows the team level, AP, cash and experience progress in the status bar. Start reads these
 * values from GameContext and the asset meta. Update compares each cached value with GameContext
 * every frame and rewrites only what changed, showing missing assets as zero. Experience is shown
 * relative to the current level: the count for the level is subtracted from the owned total, and
 * the result is shown against the next level's count.
 */
using UnityEngine;

public class StatusBar : MonoBehaviour {

	[SerializeField] UILabel					_lbLv;
	[SerializeField] AceSpriteChanger			_sprChangerLv;

	[SerializeField] UILabel					_lbExp;
	[SerializeField] UILabel					_lbAp;
	[SerializeField] UISprite					_sprAp;
	[SerializeField] UISprite					_sprCash;
	[SerializeField] UILabel					_lbCash;

	[SerializeField] UISprite					_sprExpGauge;

	/// <summary>
	/// Cached values that Update compares against, so labels are only rewritten on change; _exp
	/// holds progress within the level, not the owned total.
	/// </summary>
	int _ap;
	int _cash;
	int _exp;
	int _nextExp;
	int _lv;

	public UISprite SprAp {
		get { return _sprAp; }
	}

	public UISprite SprCash {
		get { return _sprCash; }
	}

	void Start () {
		_lv = GameContext.Instance.TeamInfo.lv;
		// A missing asset counts as zero.
		_ap = GameContext.Instance.Inventory.GetOwnAsset (GameConstant.apAssetCode) == null ? 0 : GameContext.Instance.Inventory.GetOwnAsset (GameConstant.apAssetCode).GetTotalCnt();
		_cash = GameContext.Instance.Inventory.GetOwnAsset(GameConstant.cashAssetCode) == null ? 0 : GameContext.Instance.Inventory.GetOwnAsset(GameConstant.cashAssetCode).GetTotalCnt();

		bool isMaxLv = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GameConstant.expAssetCode).IsMaxLv(_lv);
		if (!isMaxLv && GameContext.Instance.Inventory.GetOwnAsset(GameConstant.expAssetCode) != null)
		{
			_exp = GameContext.Instance.Inventory.GetOwnAsset(GameConstant.expAssetCode).GetTotalCnt();
			// Example: an owned total of 1250 with a level count of 1000 gives 250, shown as
			// "250/500" with a half-filled gauge if the next level count is 500.
			_exp -= MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GameConstant.expAssetCode).GetLvCnt(_lv);
		}
		else
		{
			_exp = 0;
		}

		if (!isMaxLv && MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GameConstant.expAssetCode) != null)
		{
			_nextExp = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GameConstant.expAssetCode).GetNextLvCnt(_lv);
		}



		_lbLv.text = _lv.ToString();
		_sprChangerLv.SetSprite(string.Format("{0:000}", _lv));

		_lbAp.text = AceUtil.Instance.ConvertComma(_ap);
		
		_lbCash.text = AceUtil.Instance.ConvertComma(_cash);
		
		_lbExp.text = isMaxLv ? "MAX LV" : _exp + "/" + _nextExp;
		// At max level the gauge is full; a next count of zero gives an empty gauge instead of
		// dividing by zero.
		_sprExpGauge.fillAmount = isMaxLv ? 1 : ( _nextExp == 0 ? 0 : (float)_exp / (float)_nextExp );
	}

	public void OnClickPlusAP() {
		// Both plus buttons open the lobby shop page.
		UILobby.Instance.OpenPageShop ();
	}

	public void OnClickPlusCash() {
		UILobby.Instance.OpenPageShop ();
	}

	void Update () {
		// The level label and sprite are refreshed here when the level changes.
		if (_lv != GameContext.Instance.TeamInfo.lv) {
			_lv = GameContext.Instance.TeamInfo.lv;
			_lbLv.text = _lv.ToString();
			_sprChangerLv.SetSprite(string.Format("{0:000}", _lv));
		}

		// The label is rewritten only when the total changes; a missing asset resets it to zero on
		// every frame that it is missing.
		if (GameContext.Instance.Inventory.GetOwnAsset (GameConstant.apAssetCode) != null && _ap != GameContext.Instance.Inventory.GetOwnAsset (GameConstant.apAssetCode).GetTotalCnt ()) {
			_ap = GameContext.Instance.Inventory.GetOwnAsset (GameConstant.apAssetCode).GetTotalCnt ();
			_lbAp.text = AceUtil.Instance.ConvertComma (_ap);
		}
		else if (GameContext.Instance.Inventory.GetOwnAsset (GameConstant.apAssetCode) == null)
		{
			_ap = 0;
			_lbAp.text = AceUtil.Instance.ConvertComma (_ap);
		}

		if (GameContext.Instance.Inventory.GetOwnAsset (GameConstant.cashAssetCode) != null && _cash != GameContext.Instance.Inventory.GetOwnAsset (GameConstant.cashAssetCode).GetTotalCnt()) {
			_cash = GameContext.Instance.Inventory.GetOwnAsset (GameConstant.cashAssetCode).GetTotalCnt();
			_lbCash.text = AceUtil.Instance.ConvertComma (_cash);
		}
		else if (GameContext.Instance.Inventory.GetOwnAsset (GameConstant.cashAssetCode) == null)
		{
			_cash = 0;
			_lbCash.text = AceUtil.Instance.ConvertComma (_cash);
		}

		// Max level is checked again each frame with the cached level, so a level-up that reaches
		// max shows "MAX LV" and a full gauge.
		bool isMaxLv = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GameConstant.expAssetCode).IsMaxLv(_lv);
		if (isMaxLv)
		{
			_lbExp.text = "MAX LV";
			_sprExpGauge.fillAmount = 1;
		}
		else if (GameContext.Instance.Inventory.GetOwnAsset (GameConstant.expAssetCode) != null && _exp != GameContext.Instance.Inventory.GetOwnAsset (GameConstant.expAssetCode).GetTotalCnt()) {
			_exp = GameContext.Instance.Inventory.GetOwnAsset (GameConstant.expAssetCode).GetTotalCnt();
			_exp -= MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GameConstant.expAssetCode).GetLvCnt(_lv);

			if (MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GameConstant.expAssetCode) != null)
			{
				_nextExp = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GameConstant.expAssetCode).GetNextLvCnt(_lv);
			}

			_lbExp.text = _exp + "/" + _nextExp;
			_sprExpGauge.fillAmount = _nextExp == 0 ? 0 : (float)_exp / (float)_nextExp;
		}
		else if (GameContext.Instance.Inventory.GetOwnAsset (GameConstant.expAssetCode) == null)
		{
			_exp = 0;

			if (MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GameConstant.expAssetCode) != null)
			{
				_nextExp = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(GameConstant.expAssetCode).GetNextLvCnt(_lv);
			}

			_lbExp.text = _exp + "/" + _nextExp;
			_sprExpGauge.fillAmount = _nextExp == 0 ? 0 : (float)_exp / (float)_nextExp;
		}
	}
}
