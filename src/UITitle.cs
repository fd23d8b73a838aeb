using UnityEngine;

/// <summary>
/// The title screen's sign-in buttons: guest, Google and Facebook. They are hidden while a sign-in
/// runs and shown again when it fails.
/// </summary>
public class UITitle : MonoBehaviour
{
	private static UITitle _instance;

	public static UITitle Instance
	{
		get { return _instance; }
	}

	[SerializeField] private GameObject _goLogin;

	public void ShowLogin(bool isShow)
	{
		_goLogin.SetActive(isShow);
	}

	public void OnClickGuestLogin()
	{
		ShowLogin(false);
		FirebaseManager.Instance.AnonymousLogin();
	}

	public void OnClickGoogleLogin()
	{
		ShowLogin(false);
		FirebaseManager.Instance.GoogleLogin(false);
	}

	public void OnClickFacebookLogin()
	{
		ShowLogin(false);
		FirebaseManager.Instance.FacebookLogin(false);
	}

	void Awake()
	{
		_instance = this;
		ShowLogin(false);
	}
}
