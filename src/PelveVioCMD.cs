/*
 * Wraps each game-server call in a coroutine that builds the request path, sometimes shows the
 * loading indicator, waits for the matching PelveVio coroutine to hand back the raw reply text,
 * and then passes that text to ProcessFinishedRequests. ProcessFinishedRequests parses the reply,
 * stores the server time, hides the indicator, clears PelveVio's requesting flag and routes the
 * result to the caller's success callback, the caller's error callback, or ProcessError's default
 * popups. Timeouts and non-JSON replies both end in an alert whose button returns to the title
 * scene. The two callbacks live in shared fields, so each processed reply replaces the ones stored
 * by the reply before it.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;

public class PelveVioCMD : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake to run; the Instance property returns null until then.
	/// </summary>
	private static PelveVioCMD _instance = null;
	/// <summary>
	/// Overwritten at the start of every ProcessFinishedRequests call, so these hold the callbacks
	/// of the reply now being handled, not of any request still waiting.
	/// </summary>
	public SuccessCallback _successCallback;
	public ErrorCallback _errorCallback;
	/// <summary>
	/// Raised once for each reply handled as a timeout, including non-JSON replies, which are
	/// rerouted into the timeout branch.
	/// </summary>
	private int _failCount;
	/// <summary>
	/// Set back to zero on a SUCCESS reply, when an error callback claims an error, and at the
	/// start of ProcessError.
	/// </summary>
	private int _unknownErrorCount;
	
	// 응답.
	public class Response : INetworkResponse
	{
		private JsonData _data;
		private JsonData _errorParams;
		private string _resultCode;
		private string _resultMsg;
		private long _time;
		private string _cmd;
		
		/// <summary>
		/// A new response is a success with null data and error params, an empty message and time
		/// zero; the interface members below return these fields as they stand.
		/// </summary>
		public Response(string cmd)
		{
			_data = null;
			_errorParams = null;
			_resultCode = "SUCCESS";
			_resultMsg = string.Empty;
			_time = 0;
			_cmd = cmd;
		}
		
		// INetworkResponse Interface ///////////////////////////
		string INetworkResponse.GetCODE()
		{
			return _resultCode;
		}
		
		string INetworkResponse.GetCMD()
		{
			return _cmd;
		}
		
		string INetworkResponse.GetMSG()
		{
			return _resultMsg;
		}
		
		object INetworkResponse.GetData()
		{
			return _data;
		}
		
		object INetworkResponse.GetErrorParams()
		{
			return _errorParams;
		}
		
		long INetworkResponse.GetTime()
		{
			return _time;
		}
		/////////////////////////////////////////////////////////////
	}
	
	/// <summary>
	/// Receives the data member of a reply whose resultCode is SUCCESS.
	/// </summary>
	public delegate void SuccessCallback(JsonData data);
	/// <summary>
	/// Returning true means the callback dealt with the error itself; false makes
	/// ProcessFinishedRequests fall back to ProcessError's default popups.
	/// </summary>
	public delegate bool ErrorCallback(string errorCode, JsonData errorParams);
	
	public static PelveVioCMD Instance
	{
		get { return _instance; } 
	}
	
	void Awake() 
	{ 
		// The first instance becomes the shared one and a later copy destroys its own game object;
		// DontDestroyOnLoad keeps the component across scene loads, such as the one ProcessTimeout
		// starts.
		if(_instance == null)
			_instance = this;
		else if(_instance != this)				
			Destroy(this.gameObject);  
		//
		DontDestroyOnLoad(this); 
		_unknownErrorCount = 0;
	}
	
	/// <summary>
	/// The reply has three shapes: the literal "TIMEOUT", an empty string, or JSON text. An empty
	/// string enters neither branch, so no callback runs and the indicator and IsRequesting flag
	/// stay as they are; this is also what happens if the PelveVio coroutine finishes without
	/// calling its value delegate, because each caller's text starts empty.
	/// </summary>
	public void ProcessFinishedRequests(string cmd, string text, SuccessCallback callBack, ErrorCallback errorCallback = null)
	{
		Debug.Log(cmd+": "+text);
		_successCallback = callBack;
		_errorCallback = errorCallback;
		if (text.Equals("TIMEOUT"))
		{
			// Neither callback is called on a timeout; the only follow-up is the alert, whose
			// button runs ProcessTimeout.
			++_failCount;

			PopupCommonAlert.Create (
				"DISCONNECT_RESTART",
				ProcessTimeout,
				false,
				true);
			// Both the timeout branch and the JSON branch hide the indicator and clear
			// IsRequesting, so these are reset whether the request worked or not.
			Indicator.Instance.Hide ();
			PelveVio.Instance.IsRequesting = false;
		}
		else if (text != string.Empty)
		{
			// A reply that is not JSON, such as a proxy's error page, is a failed request, as the
			// HTTP errors that Query passes on as "TIMEOUT" are.
			PelveVio.Response response;
			try
			{
				// LitJson maps the reply onto PelveVio.Response by member name, so the server's
				// keys must match that type's fields.
				response = JsonMapper.ToObject<PelveVio.Response> (text);
			}
			catch (JsonException)
			{
				// The recursive call enters the TIMEOUT branch with the same callbacks, so an HTML
				// page, for example, gives the same alert, counter increment and resets as a
				// timeout; the return stops this call from going on without a parsed response.
				ProcessFinishedRequests (cmd, "TIMEOUT", callBack, errorCallback);
				return;
			}
			// The server time is stored before the result code is checked, so error replies update
			// it too.
			GameContext.Instance.ServerTime = response.time;
			
			// 로딩 팝업 숨기기.
			Indicator.Instance.Hide ();
			PelveVio.Instance.IsRequesting = false;
			
			// For a reply such as {"resultCode":"SUCCESS","data":{...}} the success path runs; any
			// other code, for example "INVALID_SESSION", takes the error path.
			string resultCode = response.resultCode;
			// 성공.
			if(resultCode == "SUCCESS")
			{
				_unknownErrorCount = 0;
				JsonData data = response.data;
				
				// A null success callback is allowed; the reply is then consumed with no further
				// effect.
				if(_successCallback != null)
				{
					_successCallback(data);
				}
			}
			// 실패.
			else
			{
				Debug.Log("@@@@@@@@@@ ERROR : " + resultCode);
				JsonData errorParams = response.errorParams;
				
				// 에러 콜백을 먼저 처리한다.
				bool isProcessed = false;
				if( _errorCallback!=null ) {
					isProcessed = _errorCallback( resultCode, errorParams );	
				}
				
				// 콜백으로 처리가 안되었다면 기본 처리.
				if( isProcessed==false ) {
					// The default popups appear only when no error callback was given or it
					// returned false; a claimed error resets the counter in the else branch, and
					// ProcessError resets it itself.
					ProcessError( resultCode, errorParams );
				}
				else {
					_unknownErrorCount = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Shows a default popup for four known codes. Any other code, and a NOT_ENOUGH_ASSET_CNT whose
	/// assetCode is neither the AP code nor the cash code, shows nothing.
	/// </summary>
	public void ProcessError(string errorCode, JsonData errorParams)
	{
		// The counter is cleared first, so it is zero after every call, whichever branch runs.
		_unknownErrorCount = 0;
		
		// AceUtil.GetStringJsonData is given the params both as JsonData and as this IDictionary
		// view of the same object.
		IDictionary dictionary = errorParams;
		
		//
		if (errorCode == "NOT_ENOUGH_ASSET_CNT")
		{
			string assetCode = AceUtil.Instance.GetStringJsonData(errorParams, dictionary, "assetCode");
			
			if( assetCode==GameConstant.apAssetCode ) {
				PopupCommonAlert.Create("NOT_ENOUGH_ASSET_CNT_AP", null, false, true);
			}
			else if( assetCode==GameConstant.cashAssetCode ) {
				PopupCommonAlert.Create("NOT_ENOUGH_ASSET_CNT_CASH", null, false, true);
			}
		}
		else if (errorCode == "SERVER_MAINTENANCE")
		{
			// The params are written back to JSON text and mapped into the popup's own info type,
			// so the server's member names must match that type's fields.
			PopupServerMaintenance.ServerMaintenanceInfo info = JsonMapper.ToObject<PopupServerMaintenance.ServerMaintenanceInfo>(errorParams.ToJson());
			PopupServerMaintenance.Create(info, false, true);
		}
		else if (errorCode == "INVALID_CLIENT_VERSION")
		{
			// Converted the same way as the maintenance info, into the update popup's info type.
			PopupUpdateInfo.UpdateInfo info = JsonMapper.ToObject<PopupUpdateInfo.UpdateInfo>(errorParams.ToJson());
			PopupUpdateInfo.Create(info, false, true);
		}
		else if (errorCode == "INVALID_SESSION")
		{
			// Confirming this alert quits the application instead of returning to a scene.
			PopupCommonAlert.Create("INVALID_SESSION", QuitApplication, false, true);
		}
	}
	
	public void QuitApplication() 
	{ 
        Application.Quit(); 
	}
	
	/// <summary>
	/// Used as the alert callback for timeouts and non-JSON replies; loading the title scene
	/// restarts the flow from there.
	/// </summary>
	public void ProcessTimeout() 
	{
		LevelManager.Instance.LoadLevel(LevelManager.SCENE.TITLE);
	}

	// 로그인.
	public IEnumerator Authenticate(string idToken, string uid, string did, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// Shared pattern of the request methods below: the lambda copies the reply into the local
		// text, the yield waits until PelveVio's coroutine ends, and only then is text processed.
		// The inner coroutine is started on this component, so it runs on the object
		// DontDestroyOnLoad keeps.
		string cmd = "/auth";
		string text = string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.Authenticate(cmd, this, delegate(string value) {
			text = value;
		}, idToken, uid, did));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}
	public IEnumerator Authenticate_Firebase(string idToken, string uid, string did, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// Uses the same "/auth" path as Authenticate; only the PelveVio method that is called
		// differs.
		string 	cmd 	= "/auth";
		
		Debug.Log ("Server API call : [ Authenticate_Firebase() ]");
		
		string 	text 	= string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.Authenticate_Firebase(cmd, this, delegate(string value) {
			text = value;
		}, idToken, uid, did ));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}
	public IEnumerator Authenticate_Guest(string guestIdToken, string guestUid, string did, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// The guest login has its own "/auth/@guest" path and passes the guest token and uid.
		string 	cmd 	= "/auth/@guest";
		
		Debug.Log ("Server API call : [ Authenticate_Guest() ]");
		
		string 	text 	= string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.Authenticate_Guest(cmd, this, delegate(string value) {
			text = value;
		}, guestIdToken, guestUid, did ));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}
	public IEnumerator Authenticate_Editor(string guestUid, string did, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// No id token is passed; the uid and device id are the only values sent.
		string 	cmd 	= "/auth/@uid";
		
		Debug.Log ("Server API call : [ Authenticate_Editor() ]");
		
		string 	text 	= string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.Authenticate_Editor(cmd, this, delegate(string value) {
			text = value;
		}, guestUid, did ));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// 캐릭터 선택.
	public IEnumerator RegisterTeam(GameContext.AUTH_TYPE authType, string idToken, string uid, string did, SuccessCallback callback)
	{
		// No error callback is passed, so every code other than SUCCESS goes straight to
		// ProcessError.
		string cmd = "/teams/@new";
		
		Debug.Log ("Server API call : [ registerTeam() ]");
		
		string text = string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.RegisterTeam(cmd, this, delegate(string value) {
			text = value;
		}, authType, idToken, uid, did ));
		
		ProcessFinishedRequests(cmd, text, callback);
	}
	
	// 세션 재사용.
	public IEnumerator Authenticate_Refresh(string uid, string did, SuccessCallback callback)
	{
		string cmd = "/auth/refresh";
		string text = string.Empty;
		
		Debug.Log ("Server API call : [ Authenticate_Refresh() ]");
		
		// The indicator is shown before the wait and hidden by ProcessFinishedRequests once a
		// TIMEOUT or JSON reply arrives.
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.Authenticate_Refresh(cmd, this, delegate(string value) {
			text = value;
		}, uid, did ));
		
		ProcessFinishedRequests(cmd, text, callback);
	}
	
	
	// UID 트랜짓.
	public IEnumerator Authenticate_Transit(string guestUid, string idToken, string uid, bool force, SuccessCallback callback, ErrorCallback errorCallback)
	{
		string cmd = "/auth/transit";
		
		Debug.Log ("Server API call : [ Authenticate_Transit() ]");
		
		string text = string.Empty;
		
		// The force flag and both uids are forwarded unchanged to PelveVio.
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.Authenticate_Transit(cmd, this, delegate(string value) {
			text = value;
		}, guestUid, idToken, uid, force ));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// 팀 덱 로드.
	public IEnumerator GetEquippedDeck(SuccessCallback callback)
	{
		// No indicator is shown here, yet ProcessFinishedRequests still calls Hide when the reply
		// arrives.
		string cmd = "/deck";
		string text = string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.GetEquippedDeck(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}
	
	// 팀 덱 변경.
	public IEnumerator ChangeDeck(string deckUnitsStr, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// The deck string goes to PelveVio as an argument, not in the path.
		string cmd = "/deck/@all";
		string text = string.Empty;
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.ChangeDeck(cmd, this, delegate(string value) {
			text = value;
		}, deckUnitsStr ));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// 카드 강화.
	public IEnumerator UpgradeCard(string assetCode, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// The asset code is appended as it stands, so an asset code X gives "/deck/lvUp/X".
		string cmd = "/deck/lvUp/" + assetCode;
		string text = string.Empty;
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.UpgradeCard(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// 재화 교환.
	public IEnumerator Exchange(string exchangeId, SuccessCallback callback, ErrorCallback errorCallback = null)
	{
		// With errorCallback left at its null default, every failure falls through to
		// ProcessError.
		string cmd = "/exchanges/" + exchangeId;

		Debug.Log ("Server API call : [ Exchange() ]");
		
		Debug.Log ("cmd : " + cmd);

		string text = string.Empty;
		
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.Exchange(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}
	
	// 재화 교환.
	public IEnumerator Exchange(string exchangeId, string targetTag, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// Same path as the other Exchange; targetTag selects the PelveVio.Exchange overload that
		// takes it.
		string 	cmd = "/exchanges/" + exchangeId;

		Debug.Log ("Server API call : [ Exchange() ]");
		
		Debug.Log ("cmd : " + cmd);

		string 	text = string.Empty;
		
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.Exchange(cmd, targetTag, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// 친구 목록.
	public IEnumerator GetFriends(SuccessCallback callback, bool showIndicator = true)
	{
		string cmd = "/friends";
		
		Debug.Log ("Server API call : [ GetFriend() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		
		// Passing false skips only Show; Hide is still called when the reply is processed.
		if( showIndicator ) {
			Indicator.Instance.Show ();
		}
		yield return StartCoroutine(PelveVio.Instance.GetFriends(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}
	
	// 친구 요청 목록.
	public IEnumerator GetRecvFriendRequests(SuccessCallback callback, bool showIndicator = true)
	{
		// Lists the requests this team has received, not the ones it has sent.
		string cmd = "/friends/requests/@recv";
		
		Debug.Log ("Server API call : [ GetFriendRequests() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		
		if( showIndicator ) {
			Indicator.Instance.Show ();
		}
		yield return StartCoroutine(PelveVio.Instance.GetRecvFriendRequests(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}

	// 친구 요청.
	public IEnumerator InviteFriend(string otherTeamId, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// Here the other team id is a string, while the accept, deny and remove calls take an int.
		string cmd = "/friends/invites/" + otherTeamId;
		
		Debug.Log ("Server API call : [ InviteFriend() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.InviteFriend(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}
	
	// 친구 요청 수락.
	public IEnumerator AcceptFriendRequest(int otherTeamId, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// For otherTeamId 42 the path is "/friends/requests/42/accept".
		string cmd = "/friends/requests/" + otherTeamId + "/accept";
		
		Debug.Log ("Server API call : [ AcceptFriendRequest() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.AcceptFriendRequest(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}
	
	// 친구 요청 거절.
	public IEnumerator DenyFriendRequest(int otherTeamId, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// For otherTeamId 42 the path is "/friends/requests/42/deny".
		string cmd = "/friends/requests/" + otherTeamId + "/deny";
		
		Debug.Log ("Server API call : [ DenyFriendRequest() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.DenyFriendRequest(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// 친구 삭제.
	public IEnumerator RemoveFriend(int otherTeamId, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// For otherTeamId 42 the path is "/friends/42/remove".
		string cmd = "/friends/" + otherTeamId + "/remove";
		
		Debug.Log ("Server API call : [ RemoveFriend() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.RemoveFriend(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// 메인 정보.
	public IEnumerator GetMain(SuccessCallback callback)
	{
		// No indicator and no error callback: errors from this call always get ProcessError's
		// handling.
		string cmd = "/main";
		string text = string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.GetMain(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}

	// 메타 버전.
	public IEnumerator GetMetaVersion(SuccessCallback callback, ErrorCallback errorCallback)
	{
		// The query string is appended to cmd itself, giving
		// "/meta?marketCode=GOOGLE&version=1.0.0&language=" followed by the current language type;
		// market and version are fixed in this code.
		string cmd = "/meta";
		
		// additional parameter
		cmd += "?marketCode=GOOGLE";
		cmd += "&version=1.0.0";
		cmd += "&language=" + LanguageManager.Instance.GetCurrentLangType();
		
		Debug.Log ("Server API call : [ GetMetaVersion() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.GetMetaVersion(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// 메타 데이터.
	public IEnumerator GetMetaInfo(string key, SuccessCallback callback, ErrorCallback errorCallback)
	{
		string cmd = "/meta";
		
		// The key sits between "/meta" and the query, so key "units" gives
		// "/meta/units?marketCode=GOOGLE&..."; it is appended as it stands.
		cmd += "/" + key;

		// additional parameter
		cmd += "?marketCode=GOOGLE";
		cmd += "&version=1.0.0";
		cmd += "&language=" + LanguageManager.Instance.GetCurrentLangType();
		
		Debug.Log ("Server API call : [ GetMetaInfo() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.GetMetaInfo(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// 우편함.
	public IEnumerator GetPostBox(SuccessCallback callback)
	{
		string cmd = "/postbox";
		string text = string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.GetPostBox(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}

	// 메일 수령
	public IEnumerator GetMailAsset(int mailId, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// Mail ids use the "/mails/" path and gift ids the "/gifts/" path below; for mailId 5 the
		// path is "/postbox/mails/5".
		string cmd = "/postbox/mails/" + mailId;
		string text = string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.GetMailAsset(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}
	
	// 선물 수령
	public IEnumerator GetGiftAsset(int teamGiftId, SuccessCallback callback, ErrorCallback errorCallback)
	{
		string cmd = "/postbox/gifts/" + teamGiftId;
		string text = string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.GetGiftAsset(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// BuyableCheck
	public IEnumerator CheckProductBuyable(string productId, SuccessCallback callback)
	{
		// No error callback is passed, so a refusal from the server goes to ProcessError.
		string cmd = "/products/" + productId + "/checkBuyable";
		
		Debug.Log ("Server API call : [ checkProductBuyable() ]");

		string text = string.Empty;
		
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.CheckProductBuyable(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}
	
	// 상품 구매.
	public IEnumerator BuyProduct(
		string productId, string receipt, string signature,
		string currencyCode, string price,
		SuccessCallback callback, ErrorCallback errorCallback)
	{
		Debug.Log ("PelveVioCMD.buyProduct()");

		// The product id is used both in the path and as a separate argument passed on to PelveVio.
		string cmd = "/products/" + productId + "/buy";
		
		Debug.Log ("Server API call : [ buyProduct() ]");
		
		string text = string.Empty;
		
		// Receipt, signature, currency code and price travel as arguments to PelveVio, not in the
		// path.
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.BuyProduct(cmd, this, delegate(string value) {
			text = value;
		},
		productId, receipt, signature,
		currencyCode, price));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}
	
	// 일일 랭킹.
	public IEnumerator GetDailyRanks(SuccessCallback callback)
	{
		// No indicator is shown and no error callback is passed.
		string cmd = "/dailyRanks";
		string text = string.Empty;
		
		yield return StartCoroutine(PelveVio.Instance.GetDailyRanks(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}

	// 리플레이 목록.
	public IEnumerator GetReplayList(SuccessCallback callback, bool showIndicator = true)
	{
		string cmd = "/game/replay";
		string text = string.Empty;
		
		if( showIndicator ) {
			Indicator.Instance.Show ();
		}
		yield return StartCoroutine(PelveVio.Instance.GetReplayList(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}

	// 리플레이 데이터.
	public IEnumerator GetReplayData(int gameReplayId, SuccessCallback callback, bool showIndicator = true)
	{
		// For gameReplayId 7 the path is "/game/replay/7".
		string cmd = "/game/replay" + "/" + gameReplayId;
		string text = string.Empty;
		
		if( showIndicator ) {
			Indicator.Instance.Show ();
		}
		yield return StartCoroutine(PelveVio.Instance.GetReplayData(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}

	// 상점.
	public IEnumerator GetShop(SuccessCallback callback)
	{
		// The shop always shows the indicator; unlike the inventory call, it has no showIndicator
		// switch.
		string cmd = "/shop";
		
		Debug.Log ("Server API call : [ GetShop() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.GetShop(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}

	// 인벤토리.
	public IEnumerator GetInventory(SuccessCallback callback, bool showIndicator = true)
	{
		string cmd = "/inventory";
		string text = string.Empty;
		
		if( showIndicator ) {
			Indicator.Instance.Show ();
		}
		yield return StartCoroutine(PelveVio.Instance.GetInventory(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}

	// 인벤토리 선물 수령.
	public IEnumerator RecvDeliverySchedule(string tag, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// The tag is appended as it stands, so tag T gives "/inventory/deliverySchedules/T".
		string cmd = "/inventory/deliverySchedules/" + tag;
		
		Debug.Log ("Server API call : [ RecvDeliverySchedule() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.RecvDeliverySchedule(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}

	// 팀 정보.
	public IEnumerator GetTeamInfo(SuccessCallback callback, bool showIndicator)
	{
		// showIndicator has no default here, unlike the other methods that take it.
		string cmd = "/teams/@me";
		string text = string.Empty;
		
		if( showIndicator ) {
			Indicator.Instance.Show ();
		}
		yield return StartCoroutine(PelveVio.Instance.GetTeamInfo(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback);
	}

	// 타인 팀 정보.
	public IEnumerator GetOtherTeamInfo(int otherTeamId, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// For otherTeamId 42 the path is "/teams/42"; the caller's error callback sees a failure
		// first.
		string cmd = "/teams/" + otherTeamId;
		
		Debug.Log ("Server API call : [ GetOtherTeamInfo() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.GetOtherTeamInfo(cmd, this, delegate(string value) {
			text = value;
		}));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}
	
	// 팀 이름 변경.
	public IEnumerator ChangeTeamName(string newTeamName, SuccessCallback callback, ErrorCallback errorCallback)
	{
		// The new name goes to PelveVio as an argument; the path stays "/teams/@me/teamName" for
		// every name.
		string cmd = "/teams/@me/teamName";
		
		Debug.Log ("Server API call : [ ChangeTeamName() ]");
		
		Debug.Log ("cmd : " + cmd);
		string text = string.Empty;
		Indicator.Instance.Show ();
		yield return StartCoroutine(PelveVio.Instance.ChangeTeamName(cmd, this, delegate(string value) {
			text = value;
		}, newTeamName ));
		
		ProcessFinishedRequests(cmd, text, callback, errorCallback);
	}
}
