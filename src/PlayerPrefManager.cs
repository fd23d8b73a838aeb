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
	/// Seconds to choose a card in a turn, until the player sets it (3 to 30).
	/// </summary>
	private const int DECISION_TIME = 10;

	/// <summary>
	/// Seconds to choose after one turn timed out, and after more.
	/// </summary>
	private const int DECISION_TIME_AFTER_TIME_OUT = 5;
	private const int DECISION_TIME_AFTER_TIME_OUTS = 3;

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
		if (!PlayerPrefs.HasKey("decision_time_01"))
			SetIntForKey("decision_time_01", DECISION_TIME);
		if (!PlayerPrefs.HasKey("decision_time_02"))
			SetIntForKey("decision_time_02", DECISION_TIME_AFTER_TIME_OUT);
		if (!PlayerPrefs.HasKey("decision_time_03"))
			SetIntForKey("decision_time_03", DECISION_TIME_AFTER_TIME_OUTS);
	}
}
