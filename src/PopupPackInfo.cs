/*
 * Shows one card pack, either as a shop item to buy or as a reward pack that is opening on a timer
 * or ready to open. The ShopSlot path fills the price from the give list and hands the purchase to
 * the slot. The MetaExchange path shows a countdown and a cash cost to finish early. Opening or
 * finishing early calls the server exchange, parses takeResults, refreshes the inventory, runs the
 * stored callback and then shows PopupPack with the rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PopupPackInfo : UIFullScreenPopup
{
	public delegate void Callback();
    public enum Status
    {
        BUY,
        OPENING,
        OPEN
    }

    private Status _status = Status.BUY;

    // common data
    [SerializeField] private UISprite _sprPackImage;
    [SerializeField] private AceLabelParser _lpPackName;
    [SerializeField] private AceLabelParser _lpDescr;

    // award data
    [SerializeField] private UILabel _labelAp;
    [SerializeField] private UILabel _labelTotalCardCount;

    // buy data    
    [SerializeField] private AceSwitch _switchBtnState;

    // opening status
    [SerializeField] private AceTimer _timer;

    // switch 'buy' case
    [SerializeField] private AceSwitch _switchUsingCurrency;
    [SerializeField] private UILabel _lbPriceAp;
    [SerializeField] private UILabel _lbPriceCash;

    private ShopSlot _shopSlot;

    // switch 'opening' case
    [SerializeField] private UILabel _lbFinishNowCash;

    /// <summary>
    /// Set only by the MetaExchange SetInfo. ProcessInventory invokes it after the inventory
    /// refresh, and skips it when it is null.
    /// </summary>
    private Callback _callback;

    private MetaExchange _exchange;

    // PackOpen-MetaInfo
    public static void Create(ShopSlot shopSlot, bool isAccumulate = false, bool hasDimmedLayer = true)
    {		
		PopupManager.Instance.CreatePopup("PopupPackInfo", isAccumulate, hasDimmedLayer, delegate(GameObject goPopup) {
			PopupPackInfo popup = goPopup.GetComponent<PopupPackInfo>();
            popup.SetInfo(shopSlot);
        });
    }

    // MetaExchange
    public static void Create(MetaExchange exchange, Status status, float remainTime = 0f, Callback callback = null, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupPackInfo", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup)
        {
            PopupPackInfo popup = goPopup.GetComponent<PopupPackInfo>();
            popup.SetInfo(exchange, status, remainTime, callback);
        });
    }

    public void SetInfo(ShopSlot shopSlot)
    {
        // status
        _status = Status.BUY;

        _shopSlot = shopSlot;

        _sprPackImage.spriteName = _shopSlot.ShopSlotExchange.imgName;
        _lpPackName.Id = _shopSlot.ShopSlotExchange.name;
        _lpDescr.Id = _shopSlot.ShopSlotExchange.descr;
        if (_shopSlot.ShopSlotExchange.giveList != null)
        {
			// The first give entry is taken as the price: its asset code picks the currency case,
			// and its count fills the matching cash or AP label. Any other asset code leaves both
			// price labels unchanged.
			AssetCnt assetCnt = _shopSlot.ShopSlotExchange.giveList[0];
			if (assetCnt != null)
            {
                _switchUsingCurrency.SetCase(assetCnt.assetCode);

                if (assetCnt.assetCode == GameConstant.cashAssetCode)
                {
                    _lbPriceCash.text = AceUtil.Instance.ConvertComma(assetCnt.cnt);
                }
                else if (assetCnt.assetCode == GameConstant.apAssetCode)
                {
                    _lbPriceAp.text = AceUtil.Instance.ConvertComma(assetCnt.cnt);
                }
            }
        }
        else
        {
            UnityEngine.Debug.Log("giveList is null");
        }

        _labelAp.text = AceUtil.Instance.ConvertComma(_shopSlot.ShopSlotExchange.GetAssetCntInTakeList(GameConstant.apAssetCode));
        _labelTotalCardCount.text = AceUtil.Instance.ConvertComma(_shopSlot.ShopSlotExchange.GetCardCntInTakeList());

        _switchBtnState.SetCase("buy");
    }

    public void SetInfo(MetaExchange exchange, Status status, float remainTime, Callback callback)
    {
        _exchange = exchange;

        // status
        _status = status;

        // callback
        _callback = callback;

		_sprPackImage.spriteName = exchange.imgName;

        _lpPackName.Id = exchange.name;
        _lpDescr.Id = exchange.descr;

        _labelAp.text = AceUtil.Instance.ConvertComma(exchange.GetAssetCntInTakeList(GameConstant.apAssetCode));
        _labelTotalCardCount.text = AceUtil.Instance.ConvertComma(exchange.GetCardCntInTakeList());

        // OPEN shows the open button at once. OPENING starts the countdown, which calls Refresh
        // when it ends, and fills the finish-now cost for the starting time.
        if (_status == Status.OPEN)
        {
            _switchBtnState.SetCase("open");
        }
        else if (_status == Status.OPENING)
        {
            _switchBtnState.SetCase("opening");

            _timer.SetTimer(remainTime, Refresh);

            SetFinishNowCash();
        }
    }

    public void SetFinishNowCash()
    {
		float remainTime = _timer.GetRemainTime();

        // One cash per started block of 600 remaining time, by truncating and then adding one:
        // 1250 gives 2 + 1 = 3, 599 gives 1, and exactly 600 gives 2.
        int cash = (int)(remainTime / 600f) + 1;
        _lbFinishNowCash.text = cash.ToString();
    }

    // 타이머 종료시 버튼 상태 변경
    public void Refresh()
    {
        _switchBtnState.SetCase("open");
    }

    // 구매 버튼 클릭시 처리
    public void OnClickBuy()
    {
        // The purchase itself is left to the ShopSlot; the popup is removed right after the
        // request is issued, without waiting for its result.
        _shopSlot.RequestBuy();
        PopupManager.Instance.RemovePopup();
    }

    public void OnClickOpen()
	{
		// Resets _exchange so ShowRewardPack uses this reward exchange's image, whatever the popup
		// was opened with.
		_exchange = MetaInfoManager.Instance.GetMetaInfoExchange().GetExchange(GameConstant.victoryRewardExchange);
		StartCoroutine(PelveVioCMD.Instance.Exchange(GameConstant.victoryRewardExchange, (data) =>
		{
			ProcessRecvReward(data);
		}, ProcessError));
	}

    public void OnClickFinishNow()
    {
		float remainTime = _timer.GetRemainTime();

        // Same rounding as SetFinishNowCash, then multiplied by ten to form the tag suffix: 1250
        // remaining gives (2 + 1) * 10 = 30, so the tag is the prefix followed by 30 while the
        // label shows 3.
        int cash = (int)(remainTime / 600f);
        cash++;
        cash *= 10;

        string tag = GameConstant.timeReduceExchangePrefix + cash;

        // The time-reduction exchange is sent with the victory pack tag; only when it succeeds
        // does ProcessFinishNow request the reward itself.
        StartCoroutine(PelveVioCMD.Instance.Exchange(tag, GameConstant.victoryPackTag, (data) =>
		{
			ProcessFinishNow(data);
		}, ProcessError));
	}

	public void ProcessRecvReward(JsonData data)
	{
		List<ExchangeResult> listExchangeResult = new List<ExchangeResult>();

        listExchangeResult = GetRewards(data);

        StartCoroutine(ShowRewardPack(listExchangeResult));
	}

	/// <summary>
	/// The inventory is refreshed first, and ProcessInventory also runs the callback. The reward
	/// popup opens only when at least one result was parsed.
	/// </summary>
	public IEnumerator ShowRewardPack(List<ExchangeResult> exchangeResults)
	{
		// refresh inventory
		yield return StartCoroutine(PelveVioCMD.Instance.GetInventory(ProcessInventory));

        if (exchangeResults.Count > 0)
        {
            PopupPack.Create(_exchange.imgName, exchangeResults, false, true);
        }
	}

    public void ProcessFinishNow(JsonData data)
    {
		// A second request claims the victory reward now that the timer has been cut, and its
		// response follows the same path as OnClickOpen.
		StartCoroutine(PelveVioCMD.Instance.Exchange(GameConstant.victoryRewardExchange, (JsonData list) =>
		{
			ProcessRecvReward(list);
		}, ProcessError));
    }

    /// <summary>
    /// Returns an empty list when takeResults is missing or not an array. Each element is mapped to
    /// an ExchangeResult; when the element carries a useResults array, that array goes to
    /// SetAssetFeatures.
    /// </summary>
    public List<ExchangeResult> GetRewards(JsonData data)
    {
        IDictionary dict = data;
        List<ExchangeResult> listExchangeResult = new List<ExchangeResult>();
        JsonData jdTotal = AceUtil.Instance.GetArrayJsonData(data, dict, "takeResults");
        if (jdTotal != null)
        {
            if (jdTotal.IsArray)
            {
                for (int index = 0; index < jdTotal.Count; ++index)
                {
                    // A JsonException drops only that element; the remaining elements are still
                    // added.
                    try
                    {
                        ExchangeResult exchangeResult = JsonMapper.ToObject<ExchangeResult>(jdTotal[index].ToJson());
                        IDictionary dictTake = jdTotal[index];
                        JsonData jdUse = AceUtil.Instance.GetArrayJsonData(jdTotal[index], dictTake, "useResults");
                        if (jdUse != null)
                        {
                            if (jdUse.IsArray)
                            {
                                exchangeResult.SetAssetFeatures(jdUse);
                            }
                        }
                        listExchangeResult.Add(exchangeResult);
                    }
                    catch (JsonException)
                    {

                    }
                }
            }
        }

        return listExchangeResult;
    }

    public bool ProcessError(string errorCode, JsonData errorParams)
    {
        // false 를 리턴하여 PelveVioCMD.ErrorProcessor에서 범용 처리로직으로 넘어간다
        return false;
    }

    public void ProcessInventory(JsonData data)
    {
        GameContext.Instance.SetApiInventory(data);

        if (_callback != null)
            _callback();
    }

    /// <summary>
    /// Recomputes the finish-now label every frame while the status is OPENING, so the cost falls
    /// as the timer runs.
    /// </summary>
    private void Update()
    {
        if (_status == Status.OPENING)
        {
            SetFinishNowCash();
        }
    }
}
