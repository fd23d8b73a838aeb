using UnityEngine;

/// <summary>
/// Facts of the device's screen that the UI lays itself out by.
/// </summary>
public class ScreenManager : MonoBehaviour
{
	private static ScreenManager _instance;

	public static ScreenManager Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// True on a screen with a notch or cut-out at the top; set in the scene for such a device.
	/// </summary>
	[SerializeField] private bool _isNotchScreen;

	public bool IsNotchScreen
	{
		get { return _isNotchScreen; }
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
