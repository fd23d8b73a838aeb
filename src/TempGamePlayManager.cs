using UnityEngine;

/// <summary>
/// The test screen's stand-in for a match: it holds the pitch result that the screen's buttons
/// pick and the players act out.
/// </summary>
public class TempGamePlayManager : MonoBehaviour
{
	private static TempGamePlayManager _instance;

	public static TempGamePlayManager Instance
	{
		get { return _instance; }
	}

	public PitchingResultType PitchingResult { get; set; }

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
		}
	}
}
