using UnityEngine;

/// <summary>
/// The first scene's start: once the managers that live across scenes are up, it goes on to the
/// title.
/// </summary>
public class InitSceneManager : MonoBehaviour
{
	private static InitSceneManager _instance;

	public static InitSceneManager Instance
	{
		get { return _instance; }
	}

	public void LoadScene()
	{
		LevelManager.Instance.LoadLevel(LevelManager.SCENE.TITLE);
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		LoadScene();
	}
}
