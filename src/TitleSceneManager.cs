using System.Collections;
using UnityEngine;

/// <summary>
/// The title scene: asks for the terms to be agreed the first time, signs in again with the last
/// method used or offers the sign-in buttons, and after a sign-in fetches what the lobby needs and
/// opens it.
/// </summary>
public class TitleSceneManager : MonoBehaviour
{
	private static TitleSceneManager _instance;

	public static TitleSceneManager Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// The game data tables, the inventory and the deck; the team and the game constants came with
	/// the sign-in.
	/// </summary>
	public IEnumerator GetInitialInfos()
	{
		MetaInfoManager meta = MetaInfoManager.Instance;
		while (meta.GetMetaInfoAsset() == null || meta.GetMetaInfoExchange() == null || meta.GetMetaInfoLvInfo() == null || meta.GetMetaInfoProduct() == null)
			yield return null;

		yield return StartCoroutine(PelveVioCMD.Instance.GetInventory(GameContext.Instance.SetApiInventory, true));
		yield return StartCoroutine(PelveVioCMD.Instance.GetEquippedDeck(GameContext.Instance.SetEquippedDeck));

		LevelManager.Instance.LoadLevel(LevelManager.SCENE.LOBBY);
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		if (!PlayerPrefManager.Instance.GetBoolForKey("agree_terms"))
		{
			PopupTerms.Create();
			UITitle.Instance.ShowLogin(true);
			return;
		}

		GameLiftManager.Instance.InitSDK();
		MetaInfoManager.Instance.LoadMeta();

		switch ((FirebaseManager.LOGIN_METHOD)PlayerPrefManager.Instance.GetIntForKey("last_login_method"))
		{
			case FirebaseManager.LOGIN_METHOD.ANONYMOUS_LOGIN:
				FirebaseManager.Instance.AnonymousLogin();
				break;
			case FirebaseManager.LOGIN_METHOD.GOOGLE_LOGIN:
				FirebaseManager.Instance.GoogleLogin(false);
				break;
			case FirebaseManager.LOGIN_METHOD.FACEBOOK_LOGIN:
				FirebaseManager.Instance.FacebookLogin(false);
				break;
			default:
				UITitle.Instance.ShowLogin(true);
				break;
		}
	}
}
