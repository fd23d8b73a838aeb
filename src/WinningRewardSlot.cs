using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// Victory pack box on the home: empty, opening with a countdown to the pack's delivery, or ready
/// to open. Tapping it shows the pack in PopupPackInfo; a delivered pack is first taken into the
/// inventory.
/// </summary>
public class WinningRewardSlot : MonoBehaviour
{
	[SerializeField] private AceSwitch _switchStatus;
	[SerializeField] private AceTimer _timerOpening;

	public void SetInfo()
	{
		SetSlot();
	}

	private void SetSlot()
	{
		if (GameContext.Instance.Inventory.GetOwnAsset(GameConstant.victoryRewardTicketAssetCode) != null)
		{
			_switchStatus.SetCase("open");
			return;
		}

		DeliverySchedule schedule = GameContext.Instance.Inventory.GetDeliveryScheduleByTag(GameConstant.victoryPackTag);
		if (schedule == null)
		{
			_switchStatus.SetCase("empty");
		}
		else if (schedule.IsExpired())
		{
			_switchStatus.SetCase("open");
		}
		else
		{
			_switchStatus.SetCase("opening");
			_timerOpening.SetTimer(GetRemainTime(schedule), Refresh, true);
		}
	}

	/// <summary>
	/// Seconds until delivery, from millisecond times.
	/// </summary>
	private float GetRemainTime(DeliverySchedule schedule)
	{
		return (schedule.time - GameContext.Instance.ServerTime) / 1000;
	}

	public void Refresh()
	{
		SetSlot();
	}

	public void OnClickSlot()
	{
		MetaExchange exchange = MetaInfoManager.Instance.GetMetaInfoExchange().GetExchange(GameConstant.victoryRewardExchange);
		DeliverySchedule schedule = GameContext.Instance.Inventory.GetDeliveryScheduleByTag(GameConstant.victoryPackTag);

		if (GameContext.Instance.Inventory.GetOwnAsset(GameConstant.victoryRewardTicketAssetCode) != null)
		{
			PopupPackInfo.Create(exchange, PopupPackInfo.Status.OPEN, 0f, Refresh);
		}
		else if (schedule != null && schedule.IsExpired())
		{
			StartCoroutine(RecvVictoryPack(exchange));
		}
		else if (schedule != null)
		{
			PopupPackInfo.Create(exchange, PopupPackInfo.Status.OPENING, GetRemainTime(schedule), Refresh);
		}
	}

	private IEnumerator RecvVictoryPack(MetaExchange exchange)
	{
		yield return StartCoroutine(PelveVioCMD.Instance.RecvDeliverySchedule(GameConstant.victoryPackTag, null, null));
		yield return StartCoroutine(PelveVioCMD.Instance.GetInventory(ProcessInventory, true));

		PopupPackInfo.Create(exchange, PopupPackInfo.Status.OPEN, 0f, Refresh);
	}

	public void ProcessInventory(JsonData data)
	{
		GameContext.Instance.SetApiInventory(data);
		SetSlot();
	}
}
