using UnityEngine;

/// <summary>
/// The game's settings and progress kept on the device. Music, sound, vibration and notifications
/// start on and a turn's decision time at 10 seconds, then 5 and 3 after time-outs; any other unset
/// key reads as 0, false or "".
/// </summary>
public class PlayerPrefManager : MonoBehaviour
{
	private static PlayerPrefManager _instance;

	public static PlayerPrefManager Instance
	{
		get { return _instance; }
	}

	private static readonly string[] _keysOnByDefault = { "music_on", "sound_on", "vibration_on", "noti_on" };

	/// <summary>
	/// Seconds to choose a card in a turn, until the player sets it (3 to 30); then after one turn
	/// timed out, and after more.
	/// </summary>
	private static readonly (string key, int seconds)[] _decisionTimes = { ("decision_time_01", 10), ("decision_time_02", 5), ("decision_time_03", 3) };

	public int GetIntForKey(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	public void SetIntForKey(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public bool GetBoolForKey(string key)
	{
		return PlayerPrefs.GetInt(key, 0) != 0;
	}

	public void SetBoolForKey(string key, bool value)
	{
		SetIntForKey(key, value ? 1 : 0);
	}

	public string GetStringForKey(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public void SetStringForKey(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public void Clear(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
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

		foreach (string key in _keysOnByDefault)
		{
			if (!PlayerPrefs.HasKey(key))
				SetBoolForKey(key, true);
		}
		foreach (var decisionTime in _decisionTimes)
		{
			if (!PlayerPrefs.HasKey(decisionTime.key))
				SetIntForKey(decisionTime.key, decisionTime.seconds);
		}
	}
}
