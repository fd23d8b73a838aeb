using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's scenes; SCENE values are the scenes' build indices.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public enum SCENE
	{
		INIT = 0,
		TITLE,
		LOBBY,
		LOADING,
		GAME,
		REPLAY,
	}

	private static LevelManager _instance;

	public static LevelManager Instance
	{
		get { return _instance; }
	}

	public void LoadLevel(SCENE scene)
	{
		SceneManager.LoadScene((int)scene);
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
