/*
 * Loads a localized text table from a JSON file and looks up strings by ID in the current
 * language. ParseStringData reads the file from streaming assets, or from an override in
 * AppContext's resource folder. When the data starts with the "!@" marker it undoes an in-place
 * byte transform, then fills stringDatas with one StringData per row. Lookups take the language
 * from LanguageManager, or English when it is absent, and map it to one of five text fields.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System.IO;

public class DataParser : MonoBehaviour
{
    private static DataParser _instance;
    public static DataParser Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The first instance becomes the singleton, and later ones destroy their GameObject.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
            _instance = this;
        else if (_instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);
    }

    //기획서 작성시 시점 텍스트 시트를 구글 다운해 dll파일에 넣었으나 추후 텍스트시트 수정필요한 부분 때문에 변경
    public Dictionary<string, StringData> stringDatas = new Dictionary<string, StringData>();

    /// <summary>
    /// Outside play mode the table is parsed and the singleton set here, without Awake's duplicate
    /// check.
    /// </summary>
    private void OnEnable()
    {
        if (!Application.isPlaying)
        {
            ParseData();
            _instance = this;
        }
    }

    void Start()
    {
        ParseData();
    }

    public void ParseData()
    {
        ParseStringData("string_data");
    }

    public void ParseStringData(string filename)
    {
        string jsonString = string.Empty;
        byte[] pBuffer = null;
        string jsonFileName = filename + ".json";
        string filePath = Application.streamingAssetsPath + "/" + jsonFileName;
        bool isFileExistResFolder = false;

        StartCoroutine(AndroidJsonFileByte(filePath));
        pBuffer = _jsonFileByte;
        // A file of the same name in AppContext's resource folder, when it exists, replaces the
        // streaming-assets bytes.
        if (AppContext.Instance != null)
        {
            string resPath = AppContext.Instance.ResPath + jsonFileName;
            if (System.IO.File.Exists(resPath))
            {
                isFileExistResFolder = true;
                filePath = resPath;
            }
        }
        if (isFileExistResFolder)
        {
            pBuffer = System.IO.File.ReadAllBytes(filePath);
        }

        int dataLength = pBuffer.Length;

        // Decrypted data keeps its two marker bytes, so text decoding starts at index 2 and reads
        // dataLength - 2 bytes; unmarked data is decoded whole.
        if (DecryptScript(ref pBuffer, dataLength))
        {
            jsonString = System.Text.Encoding.UTF8.GetString(pBuffer, 2, dataLength - 2);
        }
        else
        {
            jsonString = System.Text.Encoding.UTF8.GetString(pBuffer);
        }

        // The table is rebuilt on each call from a JSON array of row objects, and a repeated ID
        // keeps the last row read.
        stringDatas.Clear();
        JsonData jsonData = JsonMapper.ToObject(jsonString);
        for (int i = 0; i < jsonData.Count; i++)
        {
            //i행 0열 ~ 마지막행 열 노드 set
            var data = new StringData(jsonData[i]);

            if (!stringDatas.ContainsKey(data.ID))
                stringDatas.Add(data.ID, data);
            else
                stringDatas[data.ID] = data;
        }
    }


    /// <summary>
    /// Waits a frame at a time until the request is done; one already done when it starts ends at
    /// once.
    /// </summary>
    IEnumerator AndroidJsonFileByte(string filePath)
    {
        // On completion the bytes are stored in _jsonFileByte, which ParseStringData reads, and
        // the request is disposed.
        WWW loadjsonfile = new WWW(filePath);

        while (true)
        {
            if (loadjsonfile != null && loadjsonfile.isDone == true)
            {
                _jsonFileByte = loadjsonfile.bytes;
                loadjsonfile.Dispose();
                yield break;
            }
            yield return null;
        }
    }

    public byte[] _jsonFileByte;

    protected bool DecryptScript(ref byte[] pBuffer, int nSize)
    {
        // Returns false and leaves the buffer untouched when it is shorter than two bytes or lacks
        // the "!@" marker.
        if (nSize < 2 || pBuffer[0] != '!' || pBuffer[1] != '@')
            return false;

        for (int i = 2; i < nSize; ++i)
        {
            byte a = pBuffer[i];
            // Rotates each byte left by two bits and inverts it, in place from index 2 to nSize -
            // 1; for example, 0x01 rotates to 0x04 and inverts to 0xFB.
            pBuffer[i] = (byte)(~((a << 2) & 0xfc | (a >> 6) & 0x3));
        }

        return true;
    }


    public StringData GetStringData(string ID)
    {
        if (stringDatas.ContainsKey(ID))
            return stringDatas[ID];

        Debug.LogWarning("String ID null : " + ID);
        return null;
    }

    public string GetStringById(string id) {
        var data = GetStringData(id);
        // A missing ID returns the ID text itself instead of null.
        if (data == null) return id;

        // Reads the language afresh on every call and defaults to English when there is no
        // LanguageManager.
        SystemLanguage currentLangType = LanguageManager.Instance != null? LanguageManager.Instance.CurrentLangType : SystemLanguage.English;
        return GetString(data, currentLangType);
    }

    public string GetStringByIdForceLanguage(string id, SystemLanguage forceLangType) {
        var data = GetStringData(id);
        if (data == null) return id;

        return GetString(data, forceLangType);
    }

    public string GetStringByStringData(StringData data)
    {
        return GetString(data, GetCurrentLangType());
    }

    /// <summary>
    /// Cached language for GetStringByStringData. It is Unknown until first use, then taken from
    /// LanguageManager, or English without one. It is updated whenever LanguageManager reports a
    /// different language, and with no LanguageManager the last value is kept.
    /// </summary>
    private SystemLanguage _currentLangType = SystemLanguage.Unknown;
    private SystemLanguage GetCurrentLangType() {
        if (_currentLangType == SystemLanguage.Unknown) {
            _currentLangType = LanguageManager.Instance != null ? LanguageManager.Instance.CurrentLangType : SystemLanguage.English;
        } else if (LanguageManager.Instance != null && _currentLangType != LanguageManager.Instance.CurrentLangType) {
            _currentLangType = LanguageManager.Instance.CurrentLangType;
        }
        return _currentLangType;
    }

    private string GetString(StringData stringData, SystemLanguage currentLangType)
    {
        switch (currentLangType)
        {
            case SystemLanguage.Korean:
                return stringData.KO;
            case SystemLanguage.English:
                return stringData.EN;
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                return stringData.TW;
            case SystemLanguage.Japanese:
                return stringData.JA;
            case SystemLanguage.Spanish:
                return stringData.ES;
            // Languages outside the five return an empty string rather than English text; for
            // example, French as the current language gives empty text.
            default:
                return string.Empty;
        }
    }
}

/// <summary>
/// One row of the string table: an ID plus the text for each of five languages.
/// </summary>
public class StringData
{

    public string ID;
    public string KO;
    public string TW;
    public string JA;
    public string ES;
    public string EN;

    /// <summary>
    /// JSON column names read by the constructor; note that the JA field is read from the "JP"
    /// column.
    /// </summary>
    string idStr = "ID";
    string koStr = "KO";
    string twStr = "TW";
    string jaStr = "JP";
    string esStr = "ES";
    string enStr = "EN";

    public StringData()
    {
    }

    public StringData(JsonData data)
    {
        IDictionary dict = data;

        // Without AceUtil every field stays null and only a warning is logged.
        if (AceUtil.Instance != null)
        {
            ID = AceUtil.Instance.GetStringJsonData(data, dict, idStr);
            KO = AceUtil.Instance.GetStringJsonData(data, dict, koStr);
            TW = AceUtil.Instance.GetStringJsonData(data, dict, twStr);
            JA = AceUtil.Instance.GetStringJsonData(data, dict, jaStr);
            ES = AceUtil.Instance.GetStringJsonData(data, dict, esStr);
            EN = AceUtil.Instance.GetStringJsonData(data, dict, enStr);
        }

        else
            Debug.LogWarning("AceUtils.Instance == null");
    }

}
