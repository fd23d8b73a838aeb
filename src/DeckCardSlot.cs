/*
 * Shows one owned card in the deck-editing list and handles its select, change, drag-drop and
 * upgrade actions. SetInfo stores the card data, draws it, applies the used and change-mode state,
 * and registers OnDragDropRelease with the attached DragDropSlot. Two flags drive which objects
 * are shown: _isUsed picks the used or unused look, and _isUpgradable picks the upgrade or info
 * button. _isChangeMode switches the slot between tap-to-select and drag-to-swap. Deck changes go
 * through _uiCard. MoveCard and OnTweenPositionFinished animate a card into a new parent and then
 * reapply both sets of state.
 */
using System.Collections;
using UnityEngine;
using LitJson;

public class DeckCardSlot : MonoBehaviour
{
	public bool IsUsed { get { return _isUsed; } set { _isUsed = value; } }
	public bool IsChangeMode { get { return _isChangeMode; } }
	public MetaAsset CardAsset { get { return _cardAsset; } }
	public InventoryAsset OwnInfo { get { return _ownInfo; } }

	/// <summary>
	/// Owner of the deck screen; every swap, index change and mode switch is handed to it.
	/// </summary>
	[SerializeField] private UICard _uiCard;

	[SerializeField] private UITexture _texCardImage;
	[SerializeField] private UILabel _lbCost;
	[SerializeField] private AceLabelParser _lpCardName;
	[SerializeField] private UILabel _lbCardCount;
	[SerializeField] private UILabel _lbMaxLvCardCount;
	[SerializeField] private UILabel _lbLv;
	[SerializeField] private UILabel _lbUpgradePrice;
	[SerializeField] private UISprite _sprExpGauge;
	[SerializeField] private UISprite _sprUpgradable;
	[SerializeField] private AceSwitch _switchIsMaxLv;
	[SerializeField] private GameObject _goSelectModeParent;
	[SerializeField] private GameObject _goUsedActivate;
	[SerializeField] private GameObject _goUnusedActivate;
	[SerializeField] private GameObject _goInfoBtn;
    [SerializeField] private GameObject _goUpgradeBtn;
	[SerializeField] private GameObject _goInstantEff;

	/// <summary>
	/// True when the card is in the deck; decides the used/unused objects and how a drag-drop
	/// release is handled.
	/// </summary>
	private bool _isUsed;

	//cached
	private UIToggle _toggleSelectMode;
	private UIButtonScale _btnScale;
	private DragDropSlot _dragDropSlot;
	private UIDragScrollViewVertical _dragScrollViewVertical;
	/// <summary>
	/// True while the slot takes part in swapping; the toggle, button scale and scroll-drag are
	/// disabled and only drag-drop is enabled.
	/// </summary>
	private bool _isChangeMode;
	/// <summary>
	/// Parent that MoveCard hands to OnTweenPositionFinished; null leaves the card under the drag
	/// root.
	/// </summary>
	private Transform _targetParent;

	//cardinfo
	private MetaAsset _cardAsset;
	private InventoryAsset _ownInfo;
	/// <summary>
	/// Set by SetCardInfo when the owned count reaches the next level's count; read by
	/// SetActiveUsedComponents to show the upgrade button instead of the info button.
	/// </summary>
	private bool _isUpgradable;

	/// <summary>
	/// Relies on Awake having cached the components. SetCardInfo must run before SetUsed, because
	/// SetActiveUsedComponents reads the _isUpgradable value that SetCardInfo computes.
	/// </summary>
	public void SetInfo(bool isUsed, bool isChangeMode, MetaAsset cardAsset, InventoryAsset ownInfo)
	{
		_cardAsset = cardAsset;
		_ownInfo = ownInfo;
		SetCardInfo();

		SetUsed(isUsed, true);
		SetCardMode(isChangeMode, true);
		_dragDropSlot.SetInfo(OnDragDropRelease);
	}

	/// <summary>
	/// The level is the attachment count of the level asset, and cost is read at that level. Below
	/// max level, the label shows owned/needed. For example, 3 owned of 5 shows "3/5" with the
	/// gauge at 0.6. At 5 of 5 the gauge is swapped for the upgradable mark and the price is shown.
	/// </summary>
	public void SetCardInfo()
	{
		_lpCardName.Id = _cardAsset.name;
		_texCardImage.mainTexture = Resources.Load(_cardAsset.imgName) as Texture;

		int lv = _ownInfo.GetAttachmentCnt(GameConstant.lvAssetCode);
		bool maxLv = _cardAsset.IsMaxLv(lv);
		_lbCost.text = _cardAsset.GetStat(GameConstant.costStatAttr, lv).ToString();
		_lbLv.text = "Lv." + lv;

		if (maxLv)
		{
			_switchIsMaxLv.SetCase("maxLv");
			_isUpgradable = false;
			_lbMaxLvCardCount.text = _ownInfo.GetCurrentCnt().ToString();
		}
		else
		{
			_switchIsMaxLv.SetCase("noMaxLv");

			int cnt = _ownInfo.GetCurrentCnt();
			int maxCnt = _cardAsset.GetNextLvCnt(lv);
			_lbCardCount.text = cnt + "/" + maxCnt;
			if (cnt >= maxCnt)
			{
				_isUpgradable = true;
				_sprUpgradable.gameObject.SetActive(true);
				_sprExpGauge.gameObject.SetActive(false);
				SetUpgradePrice();
			}
			else
			{
				_isUpgradable = false;
				_sprUpgradable.gameObject.SetActive(false);
				_sprExpGauge.gameObject.SetActive(true);
				// The zero check keeps a needed count of 0 from dividing by zero.
				_sprExpGauge.fillAmount = maxCnt == 0 ? 0.0f : (float)cnt / (float)maxCnt;
			}
		}

		_goInstantEff.SetActive(_cardAsset.HasAttribute(GameConstant.instantAssetAttr));
	}

	/// <summary>
	/// Builds the exchange id from the level-up prefix, the card's level-info id and the next
	/// level. For example, level 3 ends in "_4". The price shown is the count of the first give
	/// entry, so the exchange must exist and have at least one entry.
	/// </summary>
	private void SetUpgradePrice()
	{
		int currLv = _ownInfo.GetLv();
		int nextLv = currLv + 1;

		string exchangeId = GameConstant.lvUpExchangePrefix + _cardAsset.GetLvInfoId() + "_" + nextLv;

		MetaExchange exchange = MetaInfoManager.Instance.GetMetaInfoExchange().GetExchange(exchangeId);
		AssetCnt give = exchange.giveList[0];
		_lbUpgradePrice.text = give.cnt.ToString();
	}
	
	/// <summary>
	/// With setActiveNow false only the flag changes; the objects are updated later, for example by
	/// OnTweenPositionFinished after a move.
	/// </summary>
	public void SetUsed(bool isUsed, bool setActiveNow = true)
	{
		_isUsed = isUsed;

		if(setActiveNow)
		{
			SetActiveUsedComponents();
		}
	}

	public void SetActiveUsedComponents()
	{
		_goUsedActivate.SetActive(_isUsed);
		_goUnusedActivate.SetActive(!_isUsed);
		_goInfoBtn.SetActive(!_isUpgradable);
        _goUpgradeBtn.SetActive(_isUpgradable);
	}
	
	/// <summary>
	/// Like SetUsed, passing false defers the visual change until SetActiveCardModeComponent runs.
	/// </summary>
	public void SetCardMode(bool isChangeMode, bool setActiveNow = true)
	{
		_isChangeMode = isChangeMode;

		if(setActiveNow)
		{
			SetActiveCardModeComponent();
		}
	}

	public void SetActiveCardModeComponent()
	{
		_goSelectModeParent.SetActive(!_isChangeMode);

		if(_isChangeMode)
		{
			// Unchecks the select toggle on entering change mode so the slot does not stay
			// selected.
			_toggleSelectMode.value = false;
		}

		_dragScrollViewVertical.enabled = !_isChangeMode;
		_toggleSelectMode.enabled = !_isChangeMode;
		_btnScale.enabled = !_isChangeMode;
		// Drag-drop is enabled only in change mode, the opposite of the three select-mode
		// components.
		_dragDropSlot.enabled = _isChangeMode;
	}

	public void OnClickedShowCardInfo()
	{
		PopupTacticCardInfo.Create(_cardAsset, _ownInfo, OnClickedUseCard, OnClickedUpgradeCard, false, true);
	}
	
	/// <summary>
	/// Leaving select mode first, then asking the deck screen to enter change mode with this card
	/// as the one to place.
	/// </summary>
	public void OnClickedUseCard()
	{
		_toggleSelectMode.value = false;
		_uiCard.SetChangeMode(this);
	}

	public void OnClickedUpgradeCard()
	{
		StartCoroutine(PelveVioCMD.Instance.UpgradeCard(_cardAsset.assetCode, ProcessUpgrade, ProcessError));
	}

	public void OnClickedChange()
	{
		// The toggle is enabled only outside change mode, so this click works only while swapping.
		if(_toggleSelectMode.enabled)
			return;

		// A used card is swapped through the deck screen. An unused card ends change mode and
		// returns the screen to select mode.
		if(_isUsed)
		{
			_uiCard.ChangeDeckCard(this);
		}
		else
		{
			SetCardMode(false);
			_uiCard.SetSelectMode();
		}
	}

	/// <summary>
	/// The result tells DragDropSlot whether to keep the card where it is (true) or slide it back
	/// (false). A null surface, or a used card dropped on anything that is not a slot, returns
	/// false. A used card dropped on a used slot swaps their indices. Dropped on an unused slot, it
	/// is exchanged with that card.
	/// </summary>
	public bool OnDragDropRelease(GameObject surface)
	{
		if(surface == null)
			return false;

		DeckCardSlot target = surface.GetComponent<DeckCardSlot>();
		bool isSucceed = true;

		if(_isUsed)
		{
			if(target == null)
			{
				isSucceed = false;
			}
			else if(target.IsUsed)
			{
				_uiCard.ChangeDeckCardIndex(target, this);
			}
			else
			{
				_uiCard.ChangeDeckCard(this, target);
			}
		}
		else
		{
			isSucceed = true;

			// An unused card dropped on empty space destroys its own object and returns true, so
			// no snap-back is attempted.
			if(target == null)
			{
				Destroy(gameObject);
				_uiCard.SetSelectMode();
				return isSucceed;
			}

			if(target.IsUsed)
			{
				// An unused card dropped on a used slot replaces that deck card.
				_uiCard.ChangeDeckCard(target, this, false);
			}
			else
			{
				SetCardMode(false);
				_uiCard.SetSelectMode();
			}
		}

		return isSucceed;
	}

	/// <summary>
	/// Turns off dragging during the move. Moving under the drag root keeps the card drawn above
	/// the lists while it tweens in world space. Completion is reported through the tween's
	/// eventReceiver and callWhenFinished.
	/// </summary>
	public void MoveCard(Vector3 startPosition, Vector3 endPosition, float duration, Transform targetParent = null)
	{
		_dragDropSlot.enabled = false;

		if(UIDragDropRoot.root != null)
		{
			transform.parent = UIDragDropRoot.root;
			NGUITools.MarkParentAsChanged(gameObject);
		}

		_targetParent = targetParent;

		TweenPosition tween = GetComponent<TweenPosition>();
		tween.worldSpace = true;
		tween.from = startPosition;
		tween.to = endPosition;
		tween.duration = duration;
		tween.ResetToBeginning();
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnTweenPositionFinished";
		tween.Play(true);
	}

	/// <summary>
	/// Clears the callback and world-space flag so later tweens on the same component start clean.
	/// It then reparents the card to the target at its origin and reapplies both state sets, which
	/// also re-enables dragging in change mode.
	/// </summary>
	private void OnTweenPositionFinished()
	{
		TweenPosition tween = GetComponent<TweenPosition>();
		tween.callWhenFinished = null;
		tween.worldSpace = false;

		if(_targetParent != null)
		{
			transform.parent = _targetParent;
			transform.localPosition = Vector3.zero;
			NGUITools.MarkParentAsChanged(gameObject);
		}

		SetActiveUsedComponents();
		SetActiveCardModeComponent();
	}

	/// <summary>
	/// Takes the updated owned asset from the response node "ownAsset" and replaces _ownInfo with
	/// it. It then redraws the level, count and price, and reapplies the button state that may have
	/// changed with _isUpgradable. Finally it refreshes the shared inventory and shows the upgrade
	/// result popup.
	/// </summary>
	public void ProcessUpgrade(JsonData data)
	{
		IDictionary info = data as IDictionary;
		JsonData ownAsset = AceUtil.Instance.GetNodeJsonData(data, info, "ownAsset");
		InventoryAsset inventoryAsset = JsonMapper.ToObject<InventoryAsset>(ownAsset.ToJson());

		_ownInfo = inventoryAsset;
		SetCardInfo();

		SetActiveCardModeComponent();
		SetActiveUsedComponents();

		StartCoroutine(PelveVioCMD.Instance.GetInventory(GameContext.Instance.SetApiInventory));

		PopupCardUpgrade.Create(inventoryAsset, false, true);
    }

	public bool ProcessError(string errorCode, JsonData errorParams)
	{
		return false;
	}

	/// <summary>
	/// Caches the components that SetInfo, the mode methods and the drag handlers use, so it must
	/// run before any of them.
	/// </summary>
	private void Awake()
	{
		_toggleSelectMode = GetComponent<UIToggle>();
		_btnScale = GetComponent<UIButtonScale>();
		_dragDropSlot = GetComponent<DragDropSlot>();
		_dragScrollViewVertical = GetComponent<UIDragScrollViewVertical>();
	}

}
