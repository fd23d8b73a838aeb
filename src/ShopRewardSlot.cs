/*
 * Shows the login reward slot in one of three views, "open", "wait" or "finish", and claims the
 * reward. SetSlot chooses the view: an owned token from the login reward exchange list opens the
 * slot. Otherwise the delivery schedule tagged for login rewards decides, with a countdown that
 * calls Refresh to run SetSlot again when it ends. Claiming exchanges the chosen reward, shows the
 * results in a pack popup and reloads the inventory, after which SetSlot runs once more.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;
using BehaviorDesigner.Runtime;

public class ShopRewardSlot : MonoBehaviour {

	[SerializeField] AceSwitch		_switchSlotView;
	[SerializeField] AceTimer		_waitCaseTimer;
	[SerializeField] AceTimer		_finishCaseTimer;

	
	/// <summary>
	/// The entry of GameConstant.loginRewardExchanges that matches the current asset code;
	/// OnClickRecvReward reads its exchangeId.
	/// </summary>
	AssetExchange			_rewardAssetExchange;

	RefreshCallback			_refreshCallback;

	MetaExchange			_exchange;

	public delegate void RefreshCallback();

	public void SetInfo(RefreshCallback refreshCallback) {
		_refreshCallback = refreshCallback;
		SetSlot ();
	}

	void SetSlot() {
		InventoryAsset loginRewardTokenInInventoryAsset = GetLoginRewardTokenInInventoryAsset ();
		if (loginRewardTokenInInventoryAsset != null) {
			SetRewardAssetExchange (loginRewardTokenInInventoryAsset.assetCode);
			_switchSlotView.SetCase ("open");
		} else {
			DeliverySchedule rewardDeliverySchedule = GameContext.Instance.Inventory.GetDeliveryScheduleByTag (GameConstant.loginRewardTag);
			if (rewardDeliverySchedule != null) {
				// The first take entry of the schedule picks the reward exchange.
				SetRewardAssetExchange (rewardDeliverySchedule.takeList [0].assetCode);

				if (rewardDeliverySchedule.IsExpired ()) {
					_switchSlotView.SetCase ("open");
				} else {
					// The "finish" view is used when the reward matches the first entry of the
					// exchange list and "wait" otherwise; both count down to the schedule time.
					if (GameConstant.loginRewardExchanges [0].assetCode.Equals (_rewardAssetExchange.assetCode)) {
						_switchSlotView.SetCase ("finish");
						// The schedule time minus the server time, divided by 1000, sets the
						// countdown; e.g. a difference of 30000 gives 30.
						float diffTime = (rewardDeliverySchedule.time - GameContext.Instance.ServerTime) / 1000;
						
						_finishCaseTimer.SetTimer (diffTime, new AceTimer.Callback (Refresh), true);
					} else {
						_switchSlotView.SetCase ("wait");
						float diffTime = (rewardDeliverySchedule.time - GameContext.Instance.ServerTime) / 1000;
						
						_waitCaseTimer.SetTimer (diffTime, new AceTimer.Callback (Refresh), true);
					}
				}
			} else {
				Debug.LogError ("@@@rewardDeliverySchedule is null, check asset");
			}
		}
	}

	/// <summary>
	/// Walks the login reward exchanges in list order and returns the first owned asset found, or
	/// null if none of them is owned.
	/// </summary>
	InventoryAsset GetLoginRewardTokenInInventoryAsset() {
		Inventory inventory = GameContext.Instance.Inventory;
		List< AssetExchange > assetExchanges = GameConstant.loginRewardExchanges;
		for (int i = 0; i < assetExchanges.Count; i++) {
			InventoryAsset rewardInventoryAsset = inventory.GetOwnAsset (assetExchanges [i].assetCode);
			if (rewardInventoryAsset != null) {
				return rewardInventoryAsset;
			}
		}
		return null;
	}

	/// <summary>
	/// If no entry matches, the previous _rewardAssetExchange is kept.
	/// </summary>
	void SetRewardAssetExchange(string assetCode) {
		List< AssetExchange > assetExchanges = GameConstant.loginRewardExchanges;
		for (int i = 0; i < assetExchanges.Count; i++) {
			if( assetExchanges[i].assetCode == assetCode ) {
				_rewardAssetExchange = assetExchanges[i];
				break;
			}
		}
	}

	public void OnClickRecvReward() {
		// The exchange meta is kept so Process can pass its image name to the popup.
		_exchange = MetaInfoManager.Instance.GetMetaInfoExchange().GetExchange( _rewardAssetExchange.exchangeId );

		StartCoroutine( PelveVioCMD.Instance.Exchange( _rewardAssetExchange.exchangeId, Process, ProcessError ) );
	}

	public void Process( JsonData data ) {
		IDictionary dic = data;

		List<ExchangeResult> listExchangeResult = new List<ExchangeResult>();
		
		JsonData retTakeResults = AceUtil.Instance.GetArrayJsonData(data, dic, "takeResults");
		if( retTakeResults != null && retTakeResults.IsArray ) {
			for( int i = 0; i < retTakeResults.Count; i++ ) {
				try {
					ExchangeResult exchangeResult = JsonMapper.ToObject<ExchangeResult>( retTakeResults[i].ToJson() );

					IDictionary dicTake = retTakeResults[ i ];
					JsonData retTakeFeatures = AceUtil.Instance.GetArrayJsonData(retTakeResults[i], dicTake, "useResults");
					if( retTakeFeatures != null && retTakeFeatures.IsArray ) 
					{
						exchangeResult.SetAssetFeatures( retTakeFeatures );
					}
					listExchangeResult.Add( exchangeResult );
				} catch( JsonException ) {
					
				}
			}
		}
		
		// Take results that fail JSON mapping are skipped above. The popup opens only if at least
		// one result was read, but the inventory is reloaded either way.
		if( listExchangeResult.Count > 0 ) {
			PopupPack.Create (_exchange.imgName, listExchangeResult, true, false);
		}
		StartCoroutine( PelveVioCMD.Instance.GetInventory( ProcessInventory, true ) );
	}

	public bool ProcessError(string errorCode, JsonData errorParams) {
        if ( errorCode == "NOT_EXIST_SHOP_EXCHANGE" ) {
		} else if( errorCode == "EXCHANGE_RESTIRCTION" ) {
		}

		return false;
	}

	public void ProcessInventory( JsonData data ) {
		GameContext.Instance.SetApiInventory ( data );
		SetSlot ();
	}

	public void Refresh() {
		SetSlot ();
	}
}
