/*
 * Global loading indicator kept as a single instance. Show activates the object and makes the
 * indicator graphic visible only after _invokeTime, so short waits show nothing. Hide cancels any
 * pending reveal and hides both.
 */
using UnityEngine;

public class Indicator : MonoBehaviour
{
	[SerializeField] private GameObject _goIndicator;
	/// <summary>
	/// Delay in seconds before the graphic appears after Show.
	/// </summary>
	[SerializeField] private float _invokeTime = 0.3f;

	private static Indicator _instance;

	public static Indicator Instance
	{
		get { return _instance; }
	}

	public void Show()
	{
        // A call while already active does nothing, so repeated Show calls do not schedule another
        // reveal.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            Invoke("SetVisible", _invokeTime);
        }
    }

    public void SetVisible()
    {
        Debug.LogError("Indicator Invoke");
        _goIndicator.SetActive(true);
	}

	public void Hide()
	{
        // Cancelling first stops a pending SetVisible from showing the graphic after Hide.
        CancelInvoke();
		if (gameObject.activeSelf)
		{
			_goIndicator.SetActive(false);
			gameObject.SetActive(false);
		}
	}

	public bool IsVisible()
	{
		return gameObject.activeSelf;
	}

	private void Awake()
	{
		// The first instance is kept; any later one destroys its own object.
		if(_instance == null)
		{
			_instance = this;
		}
		else if(_instance != this)
		{
			Destroy(gameObject);
		}
	}

	private void Start()
	{
		// Starts hidden, so Show is needed before anything appears.
		Hide();
	}
}
