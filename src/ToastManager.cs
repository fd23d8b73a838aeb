using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of its analytics service. The service is not part of the game: the events are
/// kept here and logged, and nothing is sent.
/// </summary>
public class ToastManager : MonoBehaviour
{
	private static ToastManager _instance;

	public static ToastManager Instance
	{
		get { return _instance; }
	}

	private readonly List<string> _events = new List<string>();
	private string _userId = string.Empty;

	private void Trace(string evt)
	{
		_events.Add(evt);
		Debug.Log("Toast [" + _userId + "] " + evt);
	}

	public void SetUserId()
	{
		_userId = GameContext.Instance.FId;
	}

	public void TraceActivation()
	{
		Trace("ACTIVATION");
	}

	public void TraceEvent(ToastEventType eventType)
	{
		Trace(eventType.ToString());
	}

	public void TracePurchase(string productId, string price, string currency)
	{
		Trace("PURCHASE " + productId + " " + price + " " + currency);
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
