using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reminds the player of rewards that come due while the game is in the background. The device's
/// notification service is not part of the game: the scheduled reminders are kept here.
/// </summary>
public class NotificationManager : MonoBehaviour
{
	private static NotificationManager _instance;

	public static NotificationManager Instance
	{
		get { return _instance; }
	}

	private readonly List<DeliverySchedule> _scheduled = new List<DeliverySchedule>();

	/// <summary>
	/// One reminder for each delivery schedule not yet due, when the player allows notifications.
	/// </summary>
	public void SetRewardNotifications()
	{
		ClearNotifications();

		if (!PlayerPrefManager.Instance.GetBoolForKey("noti_on"))
			return;

		Inventory inventory = GameContext.Instance.Inventory;
		if (inventory == null || inventory.deliverySchedules == null)
			return;

		foreach (DeliverySchedule schedule in inventory.deliverySchedules)
		{
			if (!schedule.IsExpired())
				_scheduled.Add(schedule);
		}
	}

	public void ClearNotifications()
	{
		_scheduled.Clear();
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
}
