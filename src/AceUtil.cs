/*
 * Gathers shared helpers behind one singleton that survives scene loads: number and rank
 * formatting, guarded reads from LitJson nodes, layer and widget-depth changes across a hierarchy,
 * device, language and region queries, and routing of the Escape/back key. The static instance is
 * set in Awake, so Instance stays null until an AceUtil component has woken in some scene. The
 * JSON getters take a node plus an IDictionary view of it. They look the key up in the dictionary
 * before indexing the node, and a missing or null value gives a type default instead of an
 * exception. Update polls the key every frame and hands each press to KeyBackClicked.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System;

public class AceUtil : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance; holds the first AceUtil to run Awake and is never cleared here.
    /// </summary>
    private static AceUtil _instance;

    public static AceUtil Instance
    {
        get
        {
            return _instance;
        }
    }

    // 3자리에서 ,
    public string ConvertComma(int num)
    {
        // The custom format inserts a group separator every three digits and always shows at least
        // one digit, so 1234567 becomes "1,234,567" and 0 becomes "0" where the culture's
        // separator is a comma.
        return num.ToString("#,##0");
    }

    //등수표시
    public string GetNumberth(int number)
    {
        // Only 1, 2 and 3 get their own suffixes; every other value, including 0 and negatives,
        // gets "th", e.g. 4 gives "4th".
        if(number == 1)
            return "1st";
        else if(number == 2)
            return "2nd";
        else if(number == 3)
            return "3rd";
        else
            return number + "th";
    }

    /// <summary>
    /// json 배열 형식인지 체크 "key" :[]
    /// </summary>
    public bool IsArrayJsonData(JsonData data, IDictionary dict, string key)
    {
        // The && short-circuits, so the key is confirmed in dict before data is indexed with it;
        // dict is expected to describe the same object as data. An empty array still counts as an
        // array here.
        if (dict.Contains(key) && data[key] != null && data[key].IsArray == true)
            return true;
        return false;
    }

    /// <summary>
    /// json 배열 형식인지 체크 "key" :[]
    /// </summary>
    public bool IsArrayJsonDataNotHasKey(JsonData data)
    {
        // Unlike IsArrayJsonData this tests the node itself rather than a keyed child, and an
        // empty array returns false.
        if (data != null && data.IsArray == true && data.Count > 0)
            return true;
        return false;
    }

    /// <summary>
    /// json 노드가 비어 있지 않은지 확인
    /// </summary>
    private bool IsNotNullJsonData(JsonData data, IDictionary dict, string key)
    {
        // Shared guard for the getters below: true only when the key exists and its value is
        // non-null.
        if (dict.Contains(key) && data[key] != null)
            return true;
        return false;
    }

    /// <summary>
    /// json 노드에서 int 값 읽어 오기
    /// </summary>
    public int GetIntJsonData(JsonData data, IDictionary dict, string key)
    {
        // The value is parsed from its text form, so both a JSON number 12 and a string "12" give
        // 12; text that is not an integer throws. A missing or null key gives 0, which cannot be
        // told apart from a stored 0.
        if (IsNotNullJsonData(data, dict, key))
            return int.Parse(data[key].ToString());
        return 0;
    }

    /// <summary>
    /// json 노드에서 string 값 읽어 오기
    /// </summary>
    public string GetStringJsonData(JsonData data, IDictionary dict, string key)
    {
        // Returns null when the key is missing or null, so callers must check before using the
        // string.
        if (IsNotNullJsonData(data, dict, key))
            return data[key].ToString();
        return null;
    }

    /// <summary>
    /// Same lookup, but a missing value becomes the literal text "null" when useNullStr is true and
    /// an empty string otherwise, never a null reference.
    /// </summary>
    public string GetStringJsonData(JsonData data, IDictionary dict, string key, bool useNullStr)
    {
        if (IsNotNullJsonData(data, dict, key))
            return data[key].ToString();
        return useNullStr ? "null" : string.Empty;
    }

    /// <summary>
    /// json 노드에서 JsonData node 값 읽어 오기
    /// </summary>
    public JsonData GetNodeJsonData(JsonData data, IDictionary dict, string key)
    {
        // Returns the child node itself, or null when the key is absent or its value is null.
        if (IsNotNullJsonData(data, dict, key))
            return data[key];
        return null;
    }

    /// <summary>
    /// json 노드에서 bool 값 읽어 오기
    /// </summary>
    public bool GetBoolJsonData(JsonData data, IDictionary dict, string key)
    {
        // Parsed with bool.Parse, so only text reading true or false (in any letter case)
        // succeeds; anything else throws, and absence gives false.
        if (IsNotNullJsonData(data, dict, key))
            return bool.Parse(data[key].ToString());
        return false;
    }

    /// <summary>
    /// json 노드에서 ulong 값 읽어 오기
    /// </summary>
    public ulong GetULongJsonData(JsonData data, IDictionary dict, string key)
    {
        // Absence gives 0; negative or non-numeric text makes ulong.Parse throw.
        if (IsNotNullJsonData(data, dict, key))
            return ulong.Parse(data[key].ToString());
        return 0;
    }

    /// <summary>
    /// Absence gives 0; otherwise the value's text form goes through float.Parse, which throws on
    /// non-numeric text.
    /// </summary>
    public float GetFloatJsonData(JsonData data, IDictionary dict, string key)
    {
        if (IsNotNullJsonData(data, dict, key))
            return float.Parse(data[key].ToString());
        return 0;
    }

    /// <summary>
    /// Runs only after IsArrayJsonData has confirmed the value is an array, so SetJsonType
    /// re-asserts the type the node already has; empty arrays are returned, while missing or
    /// non-array values give null.
    /// </summary>
    public JsonData GetArrayJsonData(JsonData data, IDictionary dict, string key)
    {
        if (IsArrayJsonData(data, dict, key))
        {
            var n = GetNodeJsonData(data, dict, key);
            n.SetJsonType(JsonType.Array);
            return n;
        }
        return null;
    }

    /// <summary>
    /// Returns the same node it was given when it is a non-empty array, else null; an empty array
    /// therefore comes back as null here but not from GetArrayJsonData.
    /// </summary>
    public JsonData GetArrayJsonDataNotHasKey(JsonData data)
    {
        if (IsArrayJsonDataNotHasKey(data))
        {
            data.SetJsonType(JsonType.Array);
            return data;
        }
        return null;
    }

    /// <summary>
    /// Exact inverse of IsNotNullJsonData: true when the key is missing or its value is null.
    /// </summary>
    public bool IsEmpty(JsonData data, IDictionary dict, string key)
    {
        bool isEmpty = false;
        if (!dict.Contains(key) || data[key] == null)
            isEmpty = true;
        return isEmpty;
    }

    /// <summary>
    /// 배열안 두 인덱스값 교체하기
    /// </summary>
    public void Swap<T>(IList<T> list, int indexA, int indexB)
    {
        // Three-step swap through a temporary; equal indices leave the list unchanged, and an
        // index outside the list throws.
        T tmp = list[indexA];
        list[indexA] = list[indexB];
        list[indexB] = tmp;
    }

    /// <summary>
    /// 부모와 자식의 레이어값을 같이 적용시키기
    /// </summary>
    /// <param name="go"></param>
    /// <param name="name"></param>
    public void ChangeLayer(GameObject go, string name)
    {
        // Passing true includes inactive descendants, and the result also contains go's own
        // Transform, so the root is relabelled along with every child.
        Transform[] trans = go.GetComponentsInChildren<Transform>(true);
        foreach (Transform tran in trans)
        {
            tran.gameObject.layer = LayerMask.NameToLayer(name);
        }
    }

    /// <summary>
    /// UI 깊이값 바꺼주기
    /// </summary>
    public void ChangeWidgetDepth(GameObject go, int val)
    {
        // Adds val to each widget's current depth rather than setting it, so the order among the
        // widgets is kept; e.g. depths 3 and 5 with val 10 become 13 and 15. Inactive widgets are
        // included.
        UIWidget[] arrWidget = go.GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget widget in arrWidget)
        {
            widget.depth = (widget.depth + val);
        }
    }

    /// <summary>
    /// 문자열 자르기
    /// </summary>
    public string Substr(string str, int pos, int len)
    {
        // Clamps the length to what remains after pos, so "abcdef" with pos 4 and len 5 returns
        // "ef"; a negative pos or len, or pos past the end, still throws from Substring.
        return str.Substring(pos, (len <= str.Length - pos) ? len : str.Length - pos);
    }

    /// <summary>
    /// Keeps the first AceUtil as the singleton and destroys the GameObject of any later one;
    /// DontDestroyOnLoad keeps the object alive across scene loads.
    /// </summary>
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
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Unity reports the Android back button as KeyCode.Escape, so this covers both the hardware
    /// key and the desktop Escape key, once per release.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            this.KeyBackClicked();
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void KeyBackClicked()
    {
        // The order of checks matters. While the indicator is visible the press is swallowed;
        // otherwise the topmost popup gets it. Only when no popup is open does it reach the lobby
        // or, during a replay, the game screen, and if none apply the press is ignored.
        var indicator = Indicator.Instance;
        if (indicator && indicator.IsVisible())
            return;

        PopupManager pm = PopupManager.Instance;
        if (pm != null)
        {
            UIPopup popup = pm.GetTopMost();
            if (popup != null)
            {
                popup.OnBackBtnClick();
                // Returning here means one press closes only the topmost popup and does not also
                // reach the screen beneath it.
                return;
            }
        }

        if (UILobby.Instance != null)
        {
            UILobby.Instance.KeyBackClicked();
        }
        else if (GamePlayManager.Instance != null && GamePlayManager.Instance.PlayType == GamePlayManager.PLAY_TYPE.REPLAY)
        {
            GamePlayManager.Instance.UIMainGame.KeyBackClicked();
        }
    }

    /// <summary>
    /// 모델명
    /// </summary>
    public string GetModel()
    {
        return SystemInfo.deviceModel;
    }

    /// <summary>
    /// OS Version
    /// </summary>
    public string GetOsVersion()
    {
        // Keeps the text before the first '/', e.g. "A / B" yields "A " with its trailing space;
        // with no '/' the whole string is returned.
        string ver = SystemInfo.operatingSystem;
        string[] strs = ver.Split(new char[] { '/' });
        if (strs.Length > 0)
        {
            ver = strs[0];
        }
        else
        {
            ver = ver.Substring(0, 16);
        }
        return ver;
    }

    /// <summary>
    /// 유니티에서 제공하는 시스템 언어 <br/>
    /// SystemLanguage.Afrikaans <br/>
    /// SystemLanguage.Arabic <br/>
    /// SystemLanguage.Basque <br/>
    /// SystemLanguage.Belarusian <br/>
    /// SystemLanguage.Bulgarian <br/>
    /// SystemLanguage.Catalan <br/>
    /// SystemLanguage.Chinese <br/>
    /// SystemLanguage.ChineseSimplified <br/>
    /// SystemLanguage.ChineseTraditional <br/>
    /// SystemLanguage.Czech <br/>
    /// SystemLanguage.Danish <br/>
    /// SystemLanguage.Dutch <br/>
    /// SystemLanguage.English <br/>
    /// SystemLanguage.Estonian <br/>
    /// SystemLanguage.Faroese <br/>
    /// SystemLanguage.Finnish <br/>
    /// SystemLanguage.French <br/>
    /// SystemLanguage.German <br/>
    /// SystemLanguage.Greek <br/>
    /// SystemLanguage.Hebrew <br/>
    /// SystemLanguage.Hungarian <br/>
    /// SystemLanguage.Icelandic <br/>
    /// SystemLanguage.Indonesian <br/>
    /// SystemLanguage.Italian <br/>
    /// SystemLanguage.Japanese <br/>
    /// SystemLanguage.Korean <br/>
    /// SystemLanguage.Latvian <br/>
    /// SystemLanguage.Lithuanian <br/>
    /// SystemLanguage.Norwegian <br/>
    /// SystemLanguage.Polish <br/>
    /// SystemLanguage.Portuguese <br/>
    /// SystemLanguage.Romanian <br/>
    /// SystemLanguage.Russian <br/>
    /// SystemLanguage.SerboCroatian <br/>
    /// SystemLanguage.Slovak <br/>
    /// SystemLanguage.Slovenian <br/>
    /// SystemLanguage.Spanish <br/>
    /// SystemLanguage.Swedish <br/>
    /// SystemLanguage.Thai <br/>
    /// SystemLanguage.Turkish <br/>
    /// SystemLanguage.Ukrainian <br/>
    /// SystemLanguage.Unknown <br/>
    /// SystemLanguage.Vietnamese
    /// </summary>
    /// 
    public string GetLanguage()
    {
        // 언어
        return Get2LetterISOCodeFromSystemLanguage();
    }

    /// <summary>
    /// 언어 코드(ISO 639-1 - Alpha-2링크)를 반환한다.
    /// </summary>
    public string Get2LetterISOCodeFromSystemLanguage()
    {
        // Maps Unity's system language to an upper-case two-letter code, starting from "EN"; any
        // value without a case, including Unknown, keeps "EN". For example Korean gives "KO" and
        // German gives "DE".
        SystemLanguage language = Application.systemLanguage;
        string code = "EN";
        switch (language)
        {
            case SystemLanguage.Afrikaans:
                code = "AF";
                break;
            case SystemLanguage.Arabic:
                code = "AR";
                break;
            case SystemLanguage.Basque:
                code = "EU";
                break;
            case SystemLanguage.Belarusian:
                code = "BY";
                break;
            case SystemLanguage.Bulgarian:
                code = "BG";
                break;
            case SystemLanguage.Catalan:
                code = "CA";
                break;
            case SystemLanguage.Chinese:
                code = "ZH";
                break;
            case SystemLanguage.Czech:
                code = "CS";
                break;
            case SystemLanguage.Danish:
                code = "DA";
                break;
            case SystemLanguage.Dutch:
                code = "NL";
                break;
            case SystemLanguage.English:
                code = "EN";
                break;
            case SystemLanguage.Estonian:
                code = "ET";
                break;
            case SystemLanguage.Faroese:
                code = "FO";
                break;
            case SystemLanguage.Finnish:
                code = "FI";
                break;
            case SystemLanguage.French:
                code = "FR";
                break;
            case SystemLanguage.German:
                code = "DE";
                break;
            case SystemLanguage.Greek:
                code = "EL";
                break;
            case SystemLanguage.Hebrew:
                code = "IW";
                break;
            case SystemLanguage.Hungarian:
                code = "HU";
                break;
            case SystemLanguage.Icelandic:
                code = "IS";
                break;
            case SystemLanguage.Indonesian:
                code = "IN";
                break;
            case SystemLanguage.Italian:
                code = "IT";
                break;
            case SystemLanguage.Japanese:
                code = "JA";
                break;
            case SystemLanguage.Korean:
                code = "KO";
                break;
            case SystemLanguage.Latvian:
                code = "LV";
                break;
            case SystemLanguage.Lithuanian:
                code = "LT";
                break;
            case SystemLanguage.Norwegian:
                code = "NO";
                break;
            case SystemLanguage.Polish:
                code = "PL";
                break;
            case SystemLanguage.Portuguese:
                code = "PT";
                break;
            case SystemLanguage.Romanian:
                code = "RO";
                break;
            case SystemLanguage.Russian:
                code = "RU";
                break;
            case SystemLanguage.SerboCroatian:
                code = "SH";
                break;
            case SystemLanguage.Slovak:
                code = "SK";
                break;
            case SystemLanguage.Slovenian:
                code = "SL";
                break;
            case SystemLanguage.Spanish:
                code = "ES";
                break;
            case SystemLanguage.Swedish:
                code = "SV";
                break;
            case SystemLanguage.Thai:
                code = "TH";
                break;
            case SystemLanguage.Turkish:
                code = "TR";
                break;
            case SystemLanguage.Ukrainian:
                code = "UK";
                break;
            case SystemLanguage.Unknown:
                code = "EN";
                break;
            case SystemLanguage.Vietnamese:
                code = "VI";
                break;
        }
        return code;
    }

    /// <summary>
    /// 언어 코드(ISO 3166 ALPHA-2)
    /// </summary>
    public string GetCountry()
    {
        // Returns the string form of the region taken from the current culture settings; "KR" is
        // used only when CurrentRegion is null.
        if (System.Globalization.RegionInfo.CurrentRegion == null)
            return "KR";
        return System.Globalization.RegionInfo.CurrentRegion.ToString();
    }

    public int GetEloSpriteIndex(int duelPoint)
	{
        // Grades are checked in order, and the first threshold the points fall below picks the
        // index. Points below duelPointGrade2 give 1 and points at or above duelPointGrade5 give
        // 5, so the result always lies between 1 and 5.
        int useIndex = 1;
        if (duelPoint < GameConstant.duelPointGrade2) useIndex = 1;
        else if (duelPoint < GameConstant.duelPointGrade3) useIndex = 2;
        else if (duelPoint < GameConstant.duelPointGrade4) useIndex = 3;
        else if (duelPoint < GameConstant.duelPointGrade5) useIndex = 4;
        else useIndex = 5;
        return useIndex;
    }

    public List<string> GetLines(string str)
    {
        // An empty string gives an empty list rather than one empty line; a null string throws on
        // Length.
        if (str.Length == 0)
        {
            return new List<string>();
        }

        string tempStr = str;

        int nextIndex = 0;
        while (true)
        {
            // Turns each two-character sequence of backslash and n into a real newline; Replace
            // converts all of them at once, so the next IndexOf finds none and the loop ends.
            nextIndex = tempStr.IndexOf("\\n", nextIndex);
            if (nextIndex == -1) break;  // if no results were found, reutrn -1

            tempStr = tempStr.Replace("\\n", "\n");
        }

        // Empty pieces are kept, so two breaks in a row yield an empty string between the lines,
        // e.g. "a", "", "b".
        return Split(tempStr, '\n');  // get a list of lines. string/char based on what you want to split by
    }

    /// <summary>
    /// Performs the same backslash-n conversion as GetLines but returns one string; empty input
    /// returns string.Empty and null throws.
    /// </summary>
    public string AdjustLine(string str)
    {
        if (str.Length == 0)
        {
            return string.Empty;
        }

        string tempStr = str;

        int nextIndex = 0;
        while (true)
        {
            nextIndex = tempStr.IndexOf("\\n", nextIndex);
            if (nextIndex == -1) break;  // if no results were found, reutrn -1

            tempStr = tempStr.Replace("\\n", "\n");
        }

        return tempStr;
    }

    /// <summary>
    /// Copies every token from string.Split into a new list, keeping empty tokens.
    /// </summary>
    private List<string> Split(string str, char delim)
    {
        List<string> list = new List<string>();

        string[] tokens = str.Split(delim);
        foreach(string word in tokens)
            list.Add(word);

        return list;
    }
}
