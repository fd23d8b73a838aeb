/*
 * Signs the player in through Firebase Auth with Google, Facebook or an anonymous guest account,
 * then trades the Firebase ID token and uid for a game-server session through PelveVioCMD
 * coroutines. Each login path ends in Authenticate, which fetches a fresh token and calls the
 * guest or user endpoint; ProcessAuth and ProcessAuthError handle the reply, and NOT_CREATE_TEAM
 * leads to team registration that finishes as a normal login. A guest can move to Google or
 * Facebook: the Link methods attach the credential to the current user, and if that fails a popup
 * offers AuthTransit, which signs in with the saved credential instead. Every task continuation is
 * queued through OnMainThread before it touches the shared fields.
 */
using Facebook.Unity;
using Firebase.Auth;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class FirebaseManager : MonoBehaviour
{
    /// <summary>
    /// Reassigned to FirebaseAuth.DefaultInstance in Start, InitializeFirebase and both Link
    /// methods, and set to null in OnDestroy only after AuthStateChanged is unhooked.
    /// </summary>
    public Firebase.Auth.FirebaseAuth auth;
    /// <summary>
    /// Saved in ProcessAuth and ProcessTransit as its int value under "last_login_method" (NONE 0,
    /// GOOGLE_LOGIN 1, FACEBOOK_LOGIN 2, ANONYMOUS_LOGIN 3), so reordering members changes what a
    /// saved number means.
    /// </summary>
    public enum LOGIN_METHOD
    {
        NONE,
        GOOGLE_LOGIN,
        FACEBOOK_LOGIN,
        ANONYMOUS_LOGIN,
    }

    /// <summary>
    /// AuthStateChanged compares this against auth.CurrentUser to detect changes; Authenticate and
    /// the link token steps call User.TokenAsync on it, so it must hold a signed-in user by then.
    /// </summary>
    private Firebase.Auth.FirebaseUser _user;

    /// <summary>
    /// Cleared before each Google sign-in UI and filled from the result; LinkGoogle and AuthTransit
    /// build their credential from it.
    /// </summary>
    private string _googleIdToken = string.Empty;
    // The Facebook token that a link was made with; AuthTransit reads it after FB.LogOut.
    private string _facebookToken = string.Empty;

    // 직전에 로그인했던게 게스트인지 체크하는 정보값
    private string _strGuestUid = string.Empty;

    public FirebaseUser User
    {
        get { return _user; }
    }

    /// <summary>
    /// Profile copies refreshed by AuthStateChanged and by each login's already-signed-in branch.
    /// </summary>
    private string displayName;
    private string emailAddress;
    private string userId;
    private System.Uri photoUrl;

    /// <summary>
    /// Holds the Firebase ID token, or "no" when the fetch failed; sent to the server by
    /// Authenticate, RegisterTeam and Authenticate_Transit.
    /// </summary>
    private string _strResultToken;
    private string _strResultUid;
    /// <summary>
    /// A new GUID each time Authenticate runs, so two logins never share it; transit paths leave it
    /// unchanged, and AuthRefresh and RegisterTeam send the current value.
    /// </summary>
    private string _strDid;

    /// <summary>
    /// False from Start until the first ProcessAuth; the Link methods turn it off and ProcessAuth
    /// or OnCancelTransit turn it back on.
    /// </summary>
    private bool _authRefreshEnable;
    /// <summary>
    /// Blocks overlapping refresh requests; only ProcessAuthRefresh clears it, and the public
    /// setter below lets outside code clear it too.
    /// </summary>
    private bool _doingAuthRefresh;

    public string ResultToken
    {
        get { return _strResultToken; }
        set { _strResultToken = value; }
    }

    public string ResultUid
    {
        get { return _strResultUid; }
        set { _strResultUid = value; }
    }

    public string Did
    {
        get { return _strDid; }
        set { _strDid = value; }
    }

    public bool AuthRefreshEnable
    {
        get { return _authRefreshEnable; }
        set { _authRefreshEnable = value; }
    }

    public bool DoingAuthRefresh
    {
        get { return _doingAuthRefresh; }
        set { _doingAuthRefresh = value; }
    }

    /// <summary>
    /// Set by the first Start that runs; a later copy's Start does not replace it.
    /// </summary>
    private static FirebaseManager _instance;
    public static FirebaseManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Task continuations run on a worker thread, and the game's objects may only be used from the
    /// main thread, so each continuation's work is handed to DoOnMainThread's queue.
    /// </summary>
    private static void OnMainThread(Action work)
    {
        // Several continuations can finish at once on different worker threads, so each enqueue
        // takes a lock on the queue object itself.
        lock (DoOnMainThread.ExecuteOnMainThread)
        {
            DoOnMainThread.ExecuteOnMainThread.Enqueue(work);
        }
    }

    /// <summary>
    /// Order matters: auth is fetched, InitializeFirebase subscribes to state changes, Facebook
    /// init starts, and the Google configuration is set before any GoogleLogin call can use it.
    /// </summary>
    public void Start()
    {
        // The manager survives scene loads, which the transit and error paths trigger by loading
        // the title scene.
        DontDestroyOnLoad(gameObject);
        // Uses Unity's object truth test, so an instance that has been destroyed counts as absent
        // and the newcomer takes over.
        if (!_instance) _instance = this;
        auth = FirebaseAuth.DefaultInstance;
        InitializeFirebase();
        InitializeFacebook();

        // RequestIdToken must be true because the sign-in result's IdToken is the only thing
        // GoogleLogin keeps for building a credential.
        Google.GoogleSignIn.Configuration = new Google.GoogleSignInConfiguration
        {
            RequestIdToken = true,
            // Copy this value from the google-service.json file.
            // oauth_client with type == 3
            WebClientId = "YOUR_WEB_CLIENT_ID.apps.googleusercontent.com"
        };

        // Refresh stays off until the server has accepted a login in ProcessAuth.
        _authRefreshEnable = false;
    }

    // Firebase 초기화 작업
    private void InitializeFirebase()
    {
        auth = FirebaseAuth.DefaultInstance;
        // Subscribing comes first, and then the handler is called once with null arguments so a
        // user restored from an earlier session is picked up now, not only at the next change.
        auth.StateChanged += AuthStateChanged;
        AuthStateChanged(this, null);
    }

    private void InitializeFacebook()
    {
        if (!FB.IsInitialized)
        {
            // FB.Init runs asynchronously; FBInitCallback finds out whether it worked.
            FB.Init(FBInitCallback);
        }
    }

    private void FBInitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("FB Init Fail");
        }
    }

    // 로그인 또는 로그아웃에 대한 이벤트
    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        // Acts only when the user reference changed. Example: _user is A and CurrentUser becomes
        // null, so signedIn is false, "Signed out" is logged for A, and _user becomes null.
        if (auth.CurrentUser != _user)
        {
            bool signedIn = _user != auth.CurrentUser && auth.CurrentUser != null;
            if (!signedIn && _user != null)
            {
                Debug.Log("Signed out " + _user.UserId);
            }
            Debug.Log("@@@@@@@@@@AuthStateChanged");
            _user = auth.CurrentUser;
            if (signedIn)
            {
                Debug.Log("Signed in " + _user.UserId);
                displayName = _user.DisplayName ?? "";
                emailAddress = _user.Email ?? "";
                photoUrl = _user.PhotoUrl;
                userId = _user.UserId;
            }
        }
    }

    void OnDestroy()
    {
        // Unhooking before nulling keeps the auth object from calling into this destroyed
        // component.
        auth.StateChanged -= AuthStateChanged;
        auth = null;
    }

    /// <summary>
    /// True means the provider account should be linked to the current guest rather than signed in.
    /// It is read inside async callbacks, so another login call before the callback changes which
    /// branch runs; ProcessTransit, a failed AuthTransit and a cancelled Facebook login clear it.
    /// </summary>
    private bool _isTransit = false;

    public void GoogleLogin(bool isTransit = false)
    {
        _isTransit = isTransit;

        // 이미 로그인되어 있는 경우
        if (!_isTransit && auth.CurrentUser != null &&
            !auth.CurrentUser.IsAnonymous && !string.IsNullOrEmpty(auth.CurrentUser.UserId))
        {
            // Taken for any restored non-anonymous user, whatever provider it came from, and it
            // skips the Google UI while still recording GOOGLE_LOGIN.
            _user = auth.CurrentUser;

            Debug.Log("Signed in " + _user.UserId);
            displayName = _user.DisplayName ?? "";
            emailAddress = _user.Email ?? "";
            photoUrl = _user.PhotoUrl;
            userId = _user.UserId;

            Authenticate(LOGIN_METHOD.GOOGLE_LOGIN);
        }
        else
        {
            // Cleared so a failed sign-in cannot leave an older token for LinkGoogle or
            // AuthTransit.
            _googleIdToken = string.Empty;

            Task<Google.GoogleSignInUser> signInTask = Google.GoogleSignIn.DefaultInstance.SignIn();
            var signInCompleted = new TaskCompletionSource<Firebase.Auth.FirebaseUser>();

            // Continuations run off the main thread, so their work goes through OnMainThread.
            signInTask.ContinueWith(task => OnMainThread(() =>
            {
                if (task.IsCanceled)
                {
                    signInCompleted.SetCanceled();
                    Debug.Log("Google Signin Canceled");

                    // Cancel and fault both return the title screen to its login buttons.
                    if (UITitle.Instance != null)
                        UITitle.Instance.ShowLogin(true);
                }
                else if (task.IsFaulted)
                {
                    signInCompleted.SetException(task.Exception);
                    Debug.Log("Google Signin faulted");

                    if (UITitle.Instance != null)
                        UITitle.Instance.ShowLogin(true);
                }
                else
                {
                    _googleIdToken = task.Result.IdToken;
                    Debug.Log("Google Signin Success");

                    // In transit the Google session ends at once, because the ID token already
                    // kept in _googleIdToken is all LinkGoogle needs.
                    if (_isTransit)
                    {
                        Google.GoogleSignIn.DefaultInstance.SignOut();
                        LinkGoogle();
                    }
                    else
                    {
                        // The credential is built from the ID token alone; no access token is
                        // passed.
                        Credential credential = GoogleAuthProvider.GetCredential(_googleIdToken, null);

                        auth.SignInWithCredentialAsync(credential).ContinueWith(authTask => OnMainThread(() =>
                        {
                            if (authTask.IsCanceled)
                            {
                                Debug.Log("Signin credential canceled");
                                signInCompleted.SetCanceled();
                                if (UITitle.Instance != null)
                                    UITitle.Instance.ShowLogin(true);

                                return;
                            }
                            else if (authTask.IsFaulted)
                            {
                                Debug.Log("Signin credential fault");
                                signInCompleted.SetException(authTask.Exception);
                                if (UITitle.Instance != null)
                                    UITitle.Instance.ShowLogin(true);

                                return;
                            }
                            else
                            {
                                Debug.Log("Signin credential success");
                                signInCompleted.SetResult(authTask.Result);
                            }

                            Firebase.Auth.FirebaseUser newUser = authTask.Result;
                            Debug.LogFormat("User signed in successfully: {0} ({1})",
                                newUser.DisplayName, newUser.UserId);

                            // The Google SDK session ends once Firebase holds its own sign-in,
                            // which persists on its own.
                            Google.GoogleSignIn.DefaultInstance.SignOut();

                            // Authenticate reads auth.CurrentUser, which is now the user just
                            // signed in.
                            Authenticate(LOGIN_METHOD.GOOGLE_LOGIN);
                        }));
                    }
                }
            }));
        }
    }

    public void FacebookLogin(bool isTransit = false)
    {
        _isTransit = isTransit;

        // 이미 로그인되어 있는 경우
        if (!_isTransit && auth.CurrentUser != null &&
            !auth.CurrentUser.IsAnonymous && !string.IsNullOrEmpty(auth.CurrentUser.UserId))
        {
            _user = auth.CurrentUser;

            Debug.Log("Signed in " + _user.UserId);
            displayName = _user.DisplayName ?? "";
            emailAddress = _user.Email ?? "";
            photoUrl = _user.PhotoUrl;
            userId = _user.UserId;

            Authenticate(LOGIN_METHOD.FACEBOOK_LOGIN);
        }
        else
        {
            var perms = new List<string>() { "public_profile", "email" };

            // FBAuthCallback handles both success and cancel.
            FB.LogInWithReadPermissions(perms, FBAuthCallback);
        }
    }

    private void FBAuthCallback(ILoginResult result)
    {
        // The branch follows the SDK's logged-in state rather than fields of the result.
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            var accessToken = AccessToken.CurrentAccessToken;
            // Print current access token's User ID
            Debug.Log("USERID = " + accessToken.UserId);

            // Print current access token's granted permissions
            foreach (string perm in accessToken.Permissions)
            {
                Debug.Log(perm);
            }

            Debug.Log("login token received");

            // In transit mode the Facebook access token is left alive because LinkFacebook still
            // reads it.
            if (_isTransit)
            { //for transit
                LinkFacebook();
            }
            else
            {
                // Normal login builds a Firebase credential from the live access token string.
                Credential credential = FacebookAuthProvider.GetCredential(AccessToken.CurrentAccessToken.TokenString);

                auth.SignInWithCredentialAsync(credential).ContinueWith(task => OnMainThread(() => {
                    
                    if (task.IsCanceled)
                    {
                        Debug.LogError("SignInWithCredentialAsync was canceled.");
                        if (UITitle.Instance != null)
                            UITitle.Instance.ShowLogin(true);

                        return;
                    }
                    if (task.IsFaulted)
                    {
                        Debug.LogError("SignInWithCredentialAsync encountered an error: " + task.Exception);
                        if (UITitle.Instance != null)
                            UITitle.Instance.ShowLogin(true);

                        return;
                    }

                    Firebase.Auth.FirebaseUser newUser = task.Result;
                    Debug.LogFormat("User signed in successfully: {0} ({1})",
                        newUser.DisplayName, newUser.UserId);

                    // Facebook's session ends after Firebase has signed in; the Firebase session
                    // stays.
                    FB.LogOut();

                    Authenticate(LOGIN_METHOD.FACEBOOK_LOGIN);
                }));
            }
        }
        else
        {
            Debug.Log("User cancelled login");
            if (UITitle.Instance != null)
                UITitle.Instance.ShowLogin(true);

            // Resetting the flag makes the next login attempt a normal one.
            _isTransit = false;
        }
    }

    /// <summary>
    /// Ends only the Firebase session; the saved last login method and the provider SDK sessions
    /// are left as they are.
    /// </summary>
    public void Logout()
    {
        if (auth.CurrentUser != null)
        {
            Debug.Log("Signed Out " + auth.CurrentUser.UserId);
        }

        // SignOut raises StateChanged, so AuthStateChanged sets _user to null.
        auth.SignOut();
        if (PopupFirebase.instance != null)
        {
            PopupFirebase.instance.updateStatus();
        }
    }

    /// <summary>
    /// Unlike the provider logins, the shortcut here accepts only an anonymous restored user;
    /// anyone else goes through SignInAnonymouslyAsync.
    /// </summary>
    public void AnonymousLogin()
    {
        // ** if user already login return user
        if (auth.CurrentUser != null &&
            auth.CurrentUser.IsAnonymous && !string.IsNullOrEmpty(auth.CurrentUser.UserId))
        {
            _user = auth.CurrentUser;

            Debug.Log("Signed in " + _user.UserId);
            displayName = _user.DisplayName ?? "";
            emailAddress = _user.Email ?? "";
            photoUrl = _user.PhotoUrl;
            userId = _user.UserId;

            Authenticate(LOGIN_METHOD.ANONYMOUS_LOGIN);
        }
        else
        {
            auth.SignInAnonymouslyAsync().ContinueWith(task => OnMainThread(() => {
                if (task.IsCanceled)
                {
                    Debug.LogError("SignInAnonymouslyAsync was canceled.");
                    if (UITitle.Instance != null)
                        UITitle.Instance.ShowLogin(true);

                    return;
                }
                if (task.IsFaulted)
                {
                    Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
                    if (UITitle.Instance != null)
                        UITitle.Instance.ShowLogin(true);

                    return;
                }

                Firebase.Auth.FirebaseUser newUser = task.Result;
                Debug.LogFormat("User signed in successfully: {0} ({1})",
                    newUser.DisplayName, newUser.UserId);

                Authenticate(LOGIN_METHOD.ANONYMOUS_LOGIN);
            }));
        }
    }

    /// <summary>
    /// Authenticates the signed-in user; forces a fresh ID token, and a failed fetch still sends the
    /// literal "no" as the token to the server.
    /// </summary>
    public void Authenticate(LOGIN_METHOD loginMethod)
    {
        // Recorded before the async token fetch so ProcessAuth can save it once the server
        // replies.
        GameContext.Instance.LastLoginMethod = loginMethod;
        // User.TokenAsync below runs on _user, so a Firebase user must be signed in before this
        // call.
        _user = auth.CurrentUser;

        // Passing true forces a new ID token instead of a cached one.
        User.TokenAsync(true).ContinueWith(tokenTask => OnMainThread(() => {
            if (tokenTask.IsCompleted && !tokenTask.IsFaulted && !tokenTask.IsCanceled)
            {
                _strResultToken = tokenTask.Result;
            }
            else
            {
                _strResultToken = "no";
            }
            _strResultUid = User.UserId;
            // Each login gets its own did, which later refresh and registration calls reuse.
            _strDid = System.Guid.NewGuid().ToString();

            // AuthType chosen here is what ProcessAuthError later passes to RegisterTeam.
            if (loginMethod == LOGIN_METHOD.ANONYMOUS_LOGIN)
            {
                GameContext.Instance.AuthType = GameContext.AUTH_TYPE.AUTH_TYPE_GUEST;

                Debug.Log("uid : " + _strResultUid);
                Debug.Log("did : " + _strDid);

                StartCoroutine(PelveVioCMD.Instance.Authenticate_Guest(_strResultToken, _strResultUid, _strDid,
                    new PelveVioCMD.SuccessCallback(ProcessAuth),
                    new PelveVioCMD.ErrorCallback(ProcessAuthError)));

            }
            else
            {
                GameContext.Instance.AuthType = GameContext.AUTH_TYPE.AUTH_TYPE_USER;

                StartCoroutine(PelveVioCMD.Instance.Authenticate_Firebase(_strResultToken, _strResultUid, _strDid,
                    new PelveVioCMD.SuccessCallback(ProcessAuth),
                    new PelveVioCMD.ErrorCallback(ProcessAuthError)));
            }
        }));
    }

    public void ProcessAuth(JsonData data)
    {
        Debug.Log("Login Method : " + GameContext.Instance.LastLoginMethod);
        // Stored as the enum's number, for example 3 after a guest login.
        PlayerPrefManager.Instance.SetIntForKey("last_login_method", (int)GameContext.Instance.LastLoginMethod);

        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.SetUserId();
            ToastManager.Instance.TraceActivation();
            ToastManager.Instance.TraceEvent(ToastEventType.GAME_LOADING);
        }

        // Session data from the reply is stored before the initial-info coroutine starts.
        SetAuthInfo(data);
        StartCoroutine(TitleSceneManager.Instance.GetInitialInfos());

        // From here on AuthRefresh may send refresh requests.
        _authRefreshEnable = true;
    }

    /// <summary>
    /// Returns true for the codes it handles and false for any other code.
    /// </summary>
    public bool ProcessAuthError(string errorCode, JsonData errorParams)
    {
        if (errorCode == "NOT_CREATE_TEAM")
        {
            // Registration reuses the same token, uid and did; its success reply then goes through
            // ProcessRegistTeam.
            StartCoroutine(PelveVioCMD.Instance.RegisterTeam(
                GameContext.Instance.AuthType,
                _strResultToken,
                _strResultUid,
                _strDid,
                new PelveVioCMD.SuccessCallback(ProcessRegistTeam)));

            return true;
        }
        else if (errorCode == "INVALID_GUEST" || errorCode == "INVALID_SESSION_KEY")
        {
            PopupCommonAlert.Create(errorCode, null, false, true);
            // A rejected guest or session is signed out and the saved method cleared, so the title
            // screen offers a fresh login.
            auth.SignOut();

            GameContext.Instance.LastLoginMethod = FirebaseManager.LOGIN_METHOD.NONE;
            PlayerPrefManager.Instance.Clear("last_login_method");

            if (UITitle.Instance != null)
                UITitle.Instance.ShowLogin(true);

            return true;
        }

        return false;
    }

    public void ProcessRegistTeam(JsonData data)
    {
        // The registered team's reply is a login's reply, and goes on as a normal login.
        ProcessAuth(data);
    }

    public void SetAuthInfo(JsonData data)
    {
        // The IDictionary view is passed to AceUtil alongside the raw data for each key lookup.
        var ret = data as IDictionary;
        PelveVio.Instance.SetDuelToken(AceUtil.Instance.GetStringJsonData(data, ret, "duelToken", false));
        GameContext.Instance.FId = AceUtil.Instance.GetStringJsonData(data, ret, "fid");

        // constants
        var gameConstants = AceUtil.Instance.GetNodeJsonData(data, ret, "gameConstants");
        // gameConstants and team are applied only when present, so a reply without them keeps the
        // values already set.
        if (gameConstants != null)
            GameConstant.Init(gameConstants);

        // team
        var team = AceUtil.Instance.GetNodeJsonData(data, ret, "team");
        if (team != null)
            GameContext.Instance.SetTeamInfo(team);
    }

    public void AuthRefresh()
    {
        // Refresh never runs while a GamePlayManager instance exists.
        if (GamePlayManager.Instance != null)
            return;

        if (_authRefreshEnable && !_doingAuthRefresh)
        {
            _doingAuthRefresh = true;

            // The refresh request sends only uid and did, not the Firebase token.
            StartCoroutine(PelveVioCMD.Instance.Authenticate_Refresh(
                _strResultUid,
                _strDid,
                new PelveVioCMD.SuccessCallback(ProcessAuthRefresh)));
        }
    }

    public void ProcessAuthRefresh(JsonData data)
    {
        // The refresh reply goes through the same SetAuthInfo as a login before the guard clears.
        SetAuthInfo(data);
        _doingAuthRefresh = false;
    }

    #region Transit
    //페이스북 계정으로 트랜짓
    private void LinkFacebook()
    {
        // Refresh stays off through the link, since uid and token are about to change; it is
        // turned back on by ProcessAuth, or by OnCancelTransit when the guest plays on.
        _authRefreshEnable = false;
        // Set early so OnCancelTransit and AuthTransit know which provider is in play.
        GameContext.Instance.LastLoginMethod = FirebaseManager.LOGIN_METHOD.FACEBOOK_LOGIN;

        Indicator.Instance.Show();
        auth = FirebaseAuth.DefaultInstance;
        // Kept for AuthTransit, which builds its credential after FB.LogOut.
        _facebookToken = AccessToken.CurrentAccessToken.TokenString;
        Credential credential = FacebookAuthProvider.GetCredential(_facebookToken);

        if (auth.CurrentUser != null)
        {
            // The guest's uid is saved before linking and sent to the server as the account being
            // moved.
            _strGuestUid = auth.CurrentUser.UserId;

            auth.CurrentUser.LinkWithCredentialAsync(credential).ContinueWith(task => OnMainThread(() => {
                if (task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
                {
                    Debug.Log("Link With Facebook Success");
                    // The link result is used as the current user so the token below belongs to
                    // the linked account.
                    _user = task.Result;

                    User.TokenAsync(true).ContinueWith(tokenTask => OnMainThread(() =>
                    {
                        if (tokenTask.IsCompleted && !tokenTask.IsFaulted && !tokenTask.IsCanceled)
                        {
                            _strResultToken = tokenTask.Result;
                        }
                        else
                        {
                            _strResultToken = "no";
                        }
                        _strResultUid = User.UserId;
                        FB.LogOut();
                        // false marks a completed link; AuthTransit sends true after signing in
                        // instead.
                        StartCoroutine(PelveVioCMD.Instance.Authenticate_Transit(
                            _strGuestUid,
                            _strResultToken,
                            _strResultUid,
                            false,
                            new PelveVioCMD.SuccessCallback(ProcessTransit),
                            new PelveVioCMD.ErrorCallback(ProcessTransitError)));
                    }));
                }
                else
                {
                    Debug.Log("Link With Facebook Fail");
                    Indicator.Instance.Hide();
                    // A failed link offers the confirm popup: yes runs AuthTransit, no keeps
                    // playing as the guest.
                    PopupCommonConfirm.Create("PopupCommonConfirm_03", OnConfirmTransit, OnCancelTransit, true, true);
                }
            }));
        }
    }

    /// <summary>
    /// Follows LinkFacebook's steps; the Google session has already ended in GoogleLogin, so
    /// nothing is signed out here.
    /// </summary>
    private void LinkGoogle()
    {
        _authRefreshEnable = false;
        GameContext.Instance.LastLoginMethod = FirebaseManager.LOGIN_METHOD.GOOGLE_LOGIN;
        Indicator.Instance.Show();

        auth = FirebaseAuth.DefaultInstance;
        Credential credential = GoogleAuthProvider.GetCredential(_googleIdToken, null);

        if (auth.CurrentUser != null)
        {
            _strGuestUid = auth.CurrentUser.UserId;

            auth.CurrentUser.LinkWithCredentialAsync(credential).ContinueWith(task => OnMainThread(() => {

                if (task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
                {
                    Debug.Log("Link With Google Success");
                    _user = task.Result;

                    User.TokenAsync(true).ContinueWith(tokenTask => OnMainThread(() =>
                    {
                        if (tokenTask.IsCompleted && !tokenTask.IsFaulted && !tokenTask.IsCanceled)
                        {
                            _strResultToken = tokenTask.Result;
                        }
                        else
                        {
                            _strResultToken = "no";
                        }
                        _strResultUid = User.UserId;

                        StartCoroutine(PelveVioCMD.Instance.Authenticate_Transit(
                            _strGuestUid,
                            _strResultToken,
                            _strResultUid,
                            false,
                            new PelveVioCMD.SuccessCallback(ProcessTransit),
                            new PelveVioCMD.ErrorCallback(ProcessTransitError)));
                    }));
                }
                else
                {
                    Debug.Log("Link With Google Fail");
                    Indicator.Instance.Hide();
                    PopupCommonConfirm.Create("PopupCommonConfirm_03", OnConfirmTransit, OnCancelTransit, true, true);
                }
            }));
        }
    }
    #endregion

    #region TransitPopup
    //YES 클릭
    public void OnConfirmTransit()
    {
        AuthTransit();
    }

    //NO 클릭
    public void OnCancelTransit()
    {
        // Only Facebook still holds a live session at this point; Google was signed out in
        // GoogleLogin.
        if (GameContext.Instance.LastLoginMethod == FirebaseManager.LOGIN_METHOD.FACEBOOK_LOGIN)
            FB.LogOut();

        // The player stays on the guest account, so the method goes back to anonymous.
        GameContext.Instance.LastLoginMethod = FirebaseManager.LOGIN_METHOD.ANONYMOUS_LOGIN;
        // The guest plays on, so the refresh that the link turned off is on again.
        _authRefreshEnable = true;
    }

    //트랜짓
    //근데 FB나 Google과의 연결에서
    //기존에 다른 계정이 있는 계정과 연결하면 기존 계정으로 로그인됨
    private void AuthTransit()
    {
        FirebaseManager.LOGIN_METHOD lastLoginType = GameContext.Instance.LastLoginMethod;
        Indicator.Instance.Show();

        // Any method other than GOOGLE_LOGIN uses the saved Facebook token.
        Credential credential = (lastLoginType == FirebaseManager.LOGIN_METHOD.GOOGLE_LOGIN) ?
            GoogleAuthProvider.GetCredential(_googleIdToken, null) :
            FacebookAuthProvider.GetCredential(_facebookToken);

        Debug.Log(lastLoginType == FirebaseManager.LOGIN_METHOD.GOOGLE_LOGIN ? "GOOGLE" : "FACEBOOK");

        // Signs in as the provider's account, replacing the guest session rather than linking to
        // it.
        auth.SignInWithCredentialAsync(credential).ContinueWith(task => OnMainThread(() => {
            Debug.Log("START SIGN IN");

            if (task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
            {
                // Ends the provider SDK's session once Firebase has signed in with its credential.
                if (lastLoginType == FirebaseManager.LOGIN_METHOD.FACEBOOK_LOGIN)
                    FB.LogOut();
                else
                    Google.GoogleSignIn.DefaultInstance.SignOut();

                Debug.Log("START SIGN IN COMPLETE");
                _user = task.Result;

                User.TokenAsync(true).ContinueWith(tokenTask => OnMainThread(() =>
                {
                    if (tokenTask.IsCompleted && !tokenTask.IsFaulted && !tokenTask.IsCanceled)
                    {
                        _strResultToken = tokenTask.Result;
                    }
                    else
                    {
                        _strResultToken = "no";
                    }
                    _strResultUid = User.UserId;
                    // true marks this as a sign-in transit, unlike the link paths' false.
                    StartCoroutine(PelveVioCMD.Instance.Authenticate_Transit(
                        _strGuestUid,
                        _strResultToken,
                        _strResultUid,
                        true,
                        new PelveVioCMD.SuccessCallback(ProcessTransit),
                        new PelveVioCMD.ErrorCallback(ProcessTransitError)));
                }));
            }
            else
            {
                Debug.Log("AuthTransit Login Error");
                // On failure the Firebase session ends, the saved method is cleared and the title
                // scene reloads.
                auth.SignOut();

                _isTransit = false;
                Indicator.Instance.Hide();

                GameContext.Instance.LastLoginMethod = FirebaseManager.LOGIN_METHOD.NONE;
                PlayerPrefManager.Instance.Clear("last_login_method");

                LevelManager.Instance.LoadLevel(LevelManager.SCENE.TITLE);
            }
        }));
    }

    public void ProcessTransit(JsonData data)
    {
        _isTransit = false;
        // The method set by the Link step is what gets saved here.
        PlayerPrefManager.Instance.SetIntForKey("last_login_method", (int)GameContext.Instance.LastLoginMethod);

        // Reloading the title scene restarts the flow; this manager survives the load.
        LevelManager.Instance.LoadLevel(LevelManager.SCENE.TITLE);
    }

    public bool ProcessTransitError(string errorCode, JsonData errorParams)
    {
        // TRANSITION reopens the confirm popup so the player chooses again; other codes return
        // false.
        if (errorCode == "TRANSITION")
        {
            PopupCommonConfirm.Create("PopupCommonConfirm_03", OnConfirmTransit, OnCancelTransit, true, true);
            return true;
        }

        return false;
    }
    #endregion
}
