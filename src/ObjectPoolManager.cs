/*
 * Holds the prefabs for five field roles (hitter, pitcher, catcher, runner, fielder), each in a
 * Mine and an Other variant, set in the inspector and read through get-only properties. The first
 * instance to run Awake becomes the shared Instance, and any later one destroys its own
 * GameObject. Instance stays null until that Awake has run, so another object's Awake cannot count
 * on it, because Unity does not fix their order.
 */
using UnityEngine;

/// <summary>
/// The field players' prefabs, one set for the player's team (Mine) and one for the opponent's
/// (Other).
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
	private static ObjectPoolManager _instance;

	public static ObjectPoolManager Instance
	{
		get { return _instance; }
	}

	[SerializeField] private GameObject _goHitterMine;
	[SerializeField] private GameObject _goHitterOther;
	[SerializeField] private GameObject _goPitcherMine;
	[SerializeField] private GameObject _goPitcherOther;
	[SerializeField] private GameObject _goCatcherMine;
	[SerializeField] private GameObject _goCatcherOther;
	[SerializeField] private GameObject _goRunnerMine;
	[SerializeField] private GameObject _goRunnerOther;
	[SerializeField] private GameObject _goFielderMine;
	[SerializeField] private GameObject _goFielderOther;

	public GameObject GoHitterMine { get { return _goHitterMine; } }
	public GameObject GoHitterOther { get { return _goHitterOther; } }
	public GameObject GoPitcherMine { get { return _goPitcherMine; } }
	public GameObject GoPitcherOther { get { return _goPitcherOther; } }
	public GameObject GoCatcherMine { get { return _goCatcherMine; } }
	public GameObject GoCatcherOther { get { return _goCatcherOther; } }
	public GameObject GoRunnerMine { get { return _goRunnerMine; } }
	public GameObject GoRunnerOther { get { return _goRunnerOther; } }
	public GameObject GoFielderMine { get { return _goFielderMine; } }
	public GameObject GoFielderOther { get { return _goFielderOther; } }

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			// The whole GameObject goes, not just this component, so every other component on a
			// duplicate's object is lost too.
			Destroy(gameObject);
		}
	}
}
