using UnityEngine;

/// <summary>
/// What one scene hands to the next: the stadium, whether the game scene plays a live match or a
/// replay, the match found and the replay chosen.
/// </summary>
public class GlobalData : MonoBehaviour
{
	private static GlobalData _instance;

	public static GlobalData Instance
	{
		get { return _instance; }
	}

	public Ground.Stadium Stadium { get; set; }
	public bool IsLive { get; set; }
	public SCMatchSucess MatchSuccess { get; set; }
	public ReplayTotalData ReplayTotalData { get; set; }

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
