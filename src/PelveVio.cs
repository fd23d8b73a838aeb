/*
 * Sends the game's HTTP requests to one fixed server base address and hands each response body
 * back to the caller as a string. Query is the only method that touches the network; every other
 * public coroutine builds a multipart form or passes none, picks GET or POST, and then runs Query
 * on the caller's MonoBehaviour. Results come back through an Action<string> callback, not a
 * return value, so callers must start these methods as coroutines and read the result inside the
 * callback. One shared token, set through SetDuelToken, is attached as a header to every request.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Persistent singleton component; its request methods read the shared token but keep no
/// per-request state, so any number of requests can run at once.
/// </summary>
public class PelveVio : MonoBehaviour
{
    /// <summary>
    /// Chooses between UnityWebRequest.Get and UnityWebRequest.Post inside Query; any value other
    /// than GET is treated as POST.
    /// </summary>
    public enum HttpMethod
    {
        HTTP_METHOD_POST = 0,
        HTTP_METHOD_GET = 1
    }

    /// <summary>
    /// Set by the first instance to run Awake; later instances are destroyed, so Instance stays
    /// null until some PelveVio has woken.
    /// </summary>
    private static PelveVio _instance = null;

    public static PelveVio Instance { get { return _instance; } }

    /// <summary>
    /// Header name used to send the token and to read it back for the log line in Query.
    /// </summary>
    public static string DUEL_TOKEN = "duelToken";
    /// <summary>
    /// Comparison strings for result codes; nothing in this class checks responses against them.
    /// </summary>
    public const string CODE_MSG_OK = "SUCCESS";
    public const string CODE_MSG_NO_DATA = "FAILED";

    /// <summary>
    /// Default passed to UnityWebRequest.timeout, which counts whole seconds.
    /// </summary>
    private const int TIME_OUT = 10;    // 10 sec.

    /// <summary>
    /// Query sets this to true when it starts; code outside Query reads and changes it through
    /// IsRequesting.
    /// </summary>
    private bool _isRequesting = false;

    /// <summary>
    /// Starts empty and is cleared again in Awake, so requests made before SetDuelToken send an
    /// empty header value.
    /// </summary>
    private string _duelToken = string.Empty;

    /// <summary>
    /// The singleton check must happen before any Instance use in other Awake or Start methods, or
    /// those callers can see null.
    /// </summary>
    void Awake()
    {
        if (_instance == null) {
            _instance = this;
        }
        else if (_instance != this) {
            // Destroy takes effect at the end of the frame, so the rest of this Awake still runs
            // on the duplicate, but only on its own fields.
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this);

        // Clears the token so that a fresh singleton never reuses a value from an earlier run.
        SetDuelToken(string.Empty);
    }

    /// <summary>
    /// Plain flag with no locking; coroutines all run on the main thread, so reads and writes never
    /// overlap.
    /// </summary>
    public bool IsRequesting
    {
        set { _isRequesting = value; }
        get { return _isRequesting; }
    }

    /// <summary>
    /// Stores the token that every later Query sends; requests already sent keep the header they
    /// were built with.
    /// </summary>
    public void SetDuelToken(string duelToken)
    {
        _duelToken = duelToken;
        // Logs only whether a token is present, so the token itself never appears in the log.
        Debug.Log("Duel Token : " + (string.IsNullOrEmpty(_duelToken) ? "<empty>" : "<set>"));
    }

    public string GetDuelToken()
    {
        return _duelToken;
    }

    /// <summary>
    /// Fields for a result code, message, time and two JSON payloads in LitJson form; Query returns
    /// raw text, and turning that text into this struct is left to callers.
    /// </summary>
    public struct Response
    {
        public string resultCode;
        public string resultMsg;
        public long time;
        public LitJson.JsonData data;
        public LitJson.JsonData errorParams;
    }

    /// <summary>
    /// Runs one request and always ends by calling result once, either with the trimmed body or
    /// with "TIMEOUT" on failure. cmd is appended straight to the base address with no separator,
    /// so it must carry its own leading slash and any query string.
    /// </summary>
    public IEnumerator Query(string cmd, Action<string> result,
                             List<IMultipartFormSection> formData = null,
                             HttpMethod httpMethod = HttpMethod.HTTP_METHOD_GET,
                             int timeOut = TIME_OUT)
    {
        // Raised here for the whole request.
        _isRequesting = true;

        string url = "https://duel-server.example/duel/api" + cmd;

        // POST with no form gets a one-field placeholder, so wrappers such as UpgradeCard can pass
        // null and still send a form body.
        if (httpMethod == HttpMethod.HTTP_METHOD_POST && formData == null)
        {
            formData = new List<IMultipartFormSection> {
                new MultipartFormDataSection("empty", "-")
            };
        }

        UnityWebRequest www;

        // GET ignores formData entirely, so any parameters for a GET must be inside cmd.
        if (httpMethod == HttpMethod.HTTP_METHOD_GET)
        {
            www = UnityWebRequest.Get(url);
        }
        else
        {
            www = UnityWebRequest.Post(url, formData);
        }

        // Sent on every request, even when the token is empty.
        www.SetRequestHeader(DUEL_TOKEN, _duelToken);
        // The timeOut argument overrides the ten-second default for this request only.
        www.timeout = timeOut;

        // Suspends the coroutine until the request finishes, fails or reaches the timeout.
        yield return www.SendWebRequest();

        // HTTP status errors and transport errors, timeouts included, both take this branch and
        // are treated alike.
        if (www.isHttpError == true || www.isNetworkError == true)
        {
            if (www.error != null)
                Debug.LogError("ERROR: [" + cmd + "] " + www.error);
            else
                Debug.LogError("Load Failed");

            www.Dispose();
            // The callback gets the same "TIMEOUT" string for every failure; the actual error text
            // is only logged above.
            result("TIMEOUT");
            yield break;
        }

        // Read before Dispose, because the download handler is released with the request.
        string message = www.downloadHandler.text;
        Debug.Log("Connection : " + www.GetRequestHeader("Connection"));
        Debug.Log("Gzip Encoding : " + www.GetRequestHeader("Accept-Encoding"));
        // Reports only whether the token header was set on the request, never its value.
        Debug.Log("duelToken : " + (string.IsNullOrEmpty(www.GetRequestHeader(DUEL_TOKEN)) ? "<empty>" : "<set>"));
        www.Dispose();

        //removed Google Firebase Error Message in login protocol
        for (int i = 0; i < message.Length; i++)
        {
            // Drops everything before the first '{', e.g. "xx{\"a\":1}" becomes "{\"a\":1}"; a
            // body with no '{', or an empty body, is passed on unchanged.
            if (message[i] == '{')
            {
                message = message.Substring(i);
                break;
            }
        }

        // Called after the request is disposed; the callback receives text only and does its own
        // parsing.
        result(message);
    }

    /// <summary>
    /// Sign-in with an identity token plus device details from AceUtil and LanguageManager, sent as
    /// a POST form; the other wrappers follow the same pattern.
    /// </summary>
    public IEnumerator Authenticate(string cmd, MonoBehaviour handler, Action<string> result, string idToken, string uid, string did)
    {
        string msg = string.Empty;

        // The field names must match what the server expects; reordering sections changes nothing,
        // but renaming a key changes the request.
        List<IMultipartFormSection> formData = new List<IMultipartFormSection> {
            new MultipartFormDataSection("idToken", idToken),
            new MultipartFormDataSection("marketCode", "GOOGLE"),
            new MultipartFormDataSection("version", "1.0.0"),
            new MultipartFormDataSection("model", AceUtil.Instance.GetModel()),
            new MultipartFormDataSection("osVersion", AceUtil.Instance.GetOsVersion()),
            new MultipartFormDataSection("language", LanguageManager.Instance.GetCurrentLangType()),
            new MultipartFormDataSection("country", AceUtil.Instance.GetCountry()),
            new MultipartFormDataSection("uid", uid),
            new MultipartFormDataSection("did", did)
        };

        // Query runs on handler, not on this singleton, so destroying handler or stopping its
        // coroutines stops the request and result is never called.
        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        // msg was filled by the delegate while Query ran; it stays empty only if Query never
        // reached its callback.
        result(msg);
    }

    /// <summary>
    /// Sends exactly the same form as Authenticate; only cmd tells the server which sign-in path to
    /// use.
    /// </summary>
    public IEnumerator Authenticate_Firebase(string cmd, MonoBehaviour handler, Action<string> result, string idToken, string uid, string did)
    {
        string msg = string.Empty;

        List<IMultipartFormSection> formData = new List<IMultipartFormSection> {
            new MultipartFormDataSection("idToken", idToken),
            new MultipartFormDataSection("marketCode", "GOOGLE"),
            new MultipartFormDataSection("version", "1.0.0"),
            new MultipartFormDataSection("model", AceUtil.Instance.GetModel()),
            new MultipartFormDataSection("osVersion", AceUtil.Instance.GetOsVersion()),
            new MultipartFormDataSection("language", LanguageManager.Instance.GetCurrentLangType()),
            new MultipartFormDataSection("country", AceUtil.Instance.GetCountry()),
            new MultipartFormDataSection("uid", uid),
            new MultipartFormDataSection("did", did)
        };

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Same form layout as Authenticate, filled with guest credentials instead of a user identity
    /// token.
    /// </summary>
    public IEnumerator Authenticate_Guest(string cmd, MonoBehaviour handler, Action<string> result, string guestIdToken, string guestUid, string did)
    {
        string msg = string.Empty;

        List<IMultipartFormSection> formData = new List<IMultipartFormSection> {
            new MultipartFormDataSection("idToken", guestIdToken),
            new MultipartFormDataSection("marketCode", "GOOGLE"),
            new MultipartFormDataSection("version", "1.0.0"),
            new MultipartFormDataSection("model", AceUtil.Instance.GetModel()),
            new MultipartFormDataSection("osVersion", AceUtil.Instance.GetOsVersion()),
            new MultipartFormDataSection("language", LanguageManager.Instance.GetCurrentLangType()),
            new MultipartFormDataSection("country", AceUtil.Instance.GetCountry()),
            new MultipartFormDataSection("uid", guestUid),
            new MultipartFormDataSection("did", did)
        };

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Sends no identity token; an isGuest flag and fixed model and OS strings stand in for the
    /// values that the other sign-in methods read from AceUtil.
    /// </summary>
    public IEnumerator Authenticate_Editor(string cmd, MonoBehaviour handler, Action<string> result, string guestUid, string did)
    {
        string msg = string.Empty;

        // Language and country still come from the live managers, so those two fields vary between
        // machines.
        List<IMultipartFormSection> formData = new List<IMultipartFormSection> {
            new MultipartFormDataSection("isGuest", "true"),
            new MultipartFormDataSection("marketCode", "GOOGLE"),
            new MultipartFormDataSection("version", "1.0.0"),
            new MultipartFormDataSection("model", "x86_64"),
            new MultipartFormDataSection("osVersion", "8.3"),
            new MultipartFormDataSection("language", LanguageManager.Instance.GetCurrentLangType()),
            new MultipartFormDataSection("country", AceUtil.Instance.GetCountry()),
            new MultipartFormDataSection("uid", guestUid),
            new MultipartFormDataSection("did", did)
        };

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Creates a team record, sending authType alongside the same sign-in fields that Authenticate
    /// uses.
    /// </summary>
    public IEnumerator RegisterTeam(string cmd, MonoBehaviour handler, Action<string> result,
                                    GameContext.AUTH_TYPE authType, string idToken, string uid, string did)
    {
        string msg = string.Empty;
        // Any auth type other than AUTH_TYPE_USER, including unknown values, is sent as GUEST.
        string strAuthType = authType == GameContext.AUTH_TYPE.AUTH_TYPE_USER ? "USER" : "GUEST";

        List<IMultipartFormSection> formData = new List<IMultipartFormSection>
        {
            new MultipartFormDataSection("authType", strAuthType),
            new MultipartFormDataSection("idToken", idToken),
            new MultipartFormDataSection("marketCode", "GOOGLE"),
            new MultipartFormDataSection("version", "1.0.0"),
            new MultipartFormDataSection("model", AceUtil.Instance.GetModel()),
            new MultipartFormDataSection("osVersion", AceUtil.Instance.GetOsVersion()),
            new MultipartFormDataSection("language", LanguageManager.Instance.GetCurrentLangType()),
            new MultipartFormDataSection("country", AceUtil.Instance.GetCountry()),
            new MultipartFormDataSection("uid", uid),
            new MultipartFormDataSection("did", did)
        };

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Sends device details and ids with no identity token, so the server can only rely on uid, did
    /// and the duelToken header.
    /// </summary>
    public IEnumerator Authenticate_Refresh(string cmd, MonoBehaviour handler, Action<string> result, string uid, string did)
    {
        string msg = string.Empty;

        List<IMultipartFormSection> formData = new List<IMultipartFormSection>
        {
            new MultipartFormDataSection("marketCode", "GOOGLE"),
            new MultipartFormDataSection("version", "1.0.0"),
            new MultipartFormDataSection("model", AceUtil.Instance.GetModel()),
            new MultipartFormDataSection("osVersion", AceUtil.Instance.GetOsVersion()),
            new MultipartFormDataSection("language", LanguageManager.Instance.GetCurrentLangType()),
            new MultipartFormDataSection("country", AceUtil.Instance.GetCountry()),
            new MultipartFormDataSection("uid", uid),
            new MultipartFormDataSection("did", did)
        };

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Sends only the two account ids, the identity token and a flag; no device details are
    /// included.
    /// </summary>
    public IEnumerator Authenticate_Transit(string cmd, MonoBehaviour handler, Action<string> result, string guestUid, string idToken, string uid, bool force)
    {
        string msg = string.Empty;

        // force becomes the literal text "true" or "false", since form sections carry strings
        // only.
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>()
        {
            new MultipartFormDataSection("guestUid", guestUid),
            new MultipartFormDataSection("idToken", idToken),
            new MultipartFormDataSection("uid", uid),
            new MultipartFormDataSection("force", force == true ? "true" : "false")
        };

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// GET with no body; any deck selector has to be in cmd.
    /// </summary>
    public IEnumerator GetEquippedDeck(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// deckUnitsStr is sent as a single form field exactly as given; any encoding of the unit list
    /// is done by the caller.
    /// </summary>
    public IEnumerator ChangeDeck(string cmd, MonoBehaviour handler, Action<string> result, string deckUnitsStr)
    {
        string msg = string.Empty;

        List<IMultipartFormSection> formData = new List<IMultipartFormSection>() {
            new MultipartFormDataSection("deckUnits", deckUnitsStr)
        };

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// POST with a null form, so Query sends its placeholder field; the card to upgrade must be
    /// named in cmd.
    /// </summary>
    public IEnumerator UpgradeCard(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Overload without a body; Query adds its placeholder field to this POST.
    /// </summary>
    public IEnumerator Exchange(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Same endpoint style as the other Exchange but sends targetTag as a form field.
    /// </summary>
    public IEnumerator Exchange(string cmd, string targetTag, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        List<IMultipartFormSection> formData = new List<IMultipartFormSection>() {
            new MultipartFormDataSection("targetTag", targetTag),
        };

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Read-only GET; cmd carries any paging or filter values.
    /// </summary>
    public IEnumerator GetFriends(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// GET that returns incoming requests; acting on them goes through AcceptFriendRequest or
    /// DenyFriendRequest.
    /// </summary>
    public IEnumerator GetRecvFriendRequests(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// This and the next three friend actions are POSTs with no body, so the target of each action
    /// must be encoded in cmd.
    /// </summary>
    public IEnumerator InviteFriend(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    public IEnumerator AcceptFriendRequest(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    public IEnumerator DenyFriendRequest(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    public IEnumerator RemoveFriend(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Plain GET wrapper; the shape of the response is handled by the caller.
    /// </summary>
    public IEnumerator GetMain(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// GET wrapper; version and meta info are fetched as two separate requests.
    /// </summary>
    public IEnumerator GetMetaVersion(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    public IEnumerator GetMetaInfo(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// GET for the mailbox list; claiming items goes through GetMailAsset or GetGiftAsset.
    /// </summary>
    public IEnumerator GetPostBox(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Despite the name this is a POST, sent with Query's placeholder body.
    /// </summary>
    public IEnumerator GetMailAsset(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    public IEnumerator GetGiftAsset(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// GET check with no body; the product to check must be in cmd.
    /// </summary>
    public IEnumerator CheckProductBuyable(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Sends the purchase details the caller got from the store; price and currency are passed as
    /// strings without checking.
    /// </summary>
    public IEnumerator BuyProduct(string cmd, MonoBehaviour handler, Action<string> result, string productId, string receipt, string signature, string currencyCode, string price)
    {
        Debug.Log("AceCMD.BuyProduct() : " + productId);
        Debug.Log("receipt             : " + receipt);
        Debug.Log("signature           : " + signature);
        Debug.Log("deviceCurrency      : " + currencyCode);
        Debug.Log("price               : " + price);

        string msg = string.Empty;

        // All five values go to the server as given, with no empty or null check first.
        List<IMultipartFormSection> formData = new List<IMultipartFormSection> {
            new MultipartFormDataSection("productId", productId),
            new MultipartFormDataSection("receipt", receipt),
            new MultipartFormDataSection("signature", signature),
            new MultipartFormDataSection("deviceCurrency", currencyCode),
            new MultipartFormDataSection("price", price)
        };

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// The remaining GET wrappers share the same pattern: no body, every parameter in cmd, and the
    /// raw response passed to result.
    /// </summary>
    public IEnumerator GetDailyRanks(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    public IEnumerator GetReplayList(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    public IEnumerator GetReplayData(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    public IEnumerator GetShop(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    public IEnumerator GetInventory(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// POST with no body, so it gets Query's placeholder field like the other bodiless POSTs.
    /// </summary>
    public IEnumerator RecvDeliverySchedule(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }

    public IEnumerator GetTeamInfo(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }

    /// <summary>
    /// Which team to look up must be named in cmd; the method itself takes no id.
    /// </summary>
    public IEnumerator GetOtherTeamInfo(string cmd, MonoBehaviour handler, Action<string> result)
    {
        string msg = string.Empty;

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, null, HttpMethod.HTTP_METHOD_GET, TIME_OUT));

        result(msg);
    }
    /// <summary>
    /// Sends the new name as one form field; length and character checks are left to the caller or
    /// the server.
    /// </summary>
    public IEnumerator ChangeTeamName(string cmd, MonoBehaviour handler, Action<string> result, string newTeamName)
    {
        string msg = string.Empty;

        List<IMultipartFormSection> formData = new List<IMultipartFormSection>
        {
            new MultipartFormDataSection("newTeamName", newTeamName),
        };

        yield return handler.StartCoroutine(Query(cmd, delegate (string value) { msg = value; }, formData, HttpMethod.HTTP_METHOD_POST, TIME_OUT));

        result(msg);
    }
}
