using UnityEngine;

/// <summary>
/// Shows who is signed in to Firebase; FirebaseManager has it refresh after a sign-out.
/// </summary>
public class PopupFirebase : UIPopup
{
	public static PopupFirebase instance;

	[SerializeField] private UILabel _lbStatus;

	public void updateStatus()
	{
		Firebase.Auth.FirebaseUser user = FirebaseManager.Instance.auth.CurrentUser;
		_lbStatus.text = user != null ? user.UserId : string.Empty;
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
