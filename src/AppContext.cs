using UnityEngine;

/// <summary>
/// Where the game keeps files it has downloaded; a data file there is read before the one that
/// ships with the game.
/// </summary>
public class AppContext : MonoBehaviour
{
	private static AppContext _instance;

	public static AppContext Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Folder prefix, ending with the path separator, that a file name is joined to.
	/// </summary>
	public string ResPath
	{
		get { return Application.persistentDataPath + "/"; }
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
