/*
 * Holds the app's current language and saves it as a two-letter code in PlayerPrefManager under
 * the key "lang". It converts between Unity SystemLanguage values and those codes. At Start the
 * saved code becomes the current language, or the device language when no code is saved. It also
 * swaps a sprite to the image of the same name in the atlas of the current language object.
 */
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public enum LangType
    {
        EN,
        ES,
        KO,
        TW,
        JA,
    }

    private static LanguageManager _instance;
    public static LanguageManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Must carry a UIAtlas component for ReplaceSpriteByLang to work; it is assigned through the
    /// public property.
    /// </summary>
    private GameObject _currentLangTypeObj;
    private SystemLanguage _currentLangType;
    public SystemLanguage CurrentLangType
    {
        get { return _currentLangType; }
        set { _currentLangType = value; }
    }

    public GameObject CurrentLangTypeObject
    {
        get { return _currentLangTypeObj; }
        set { _currentLangTypeObj = value; }
    }

    private const string LangENStr = "EN";
    private const string LangESStr = "ES";
    private const string LangKOStr = "KO";
    private const string LangTWStr = "TW";
    private const string LangJAStr = "JA";

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        SetCurrentLang();
    }

    public void SetCurrentLang()
    {
        SystemLanguage lang = SystemLanguage.English;

        // An empty saved value means no language was chosen yet, so the device language is used.
        if(PlayerPrefManager.Instance.GetStringForKey("lang") == string.Empty)
        {
            lang = Application.systemLanguage;
        }
        else
        {
            lang = GetLangTypeByStringLang(PlayerPrefManager.Instance.GetStringForKey("lang"));
        }

        SaveLanguage(lang);
    }

    /// <summary>
    ///  시스템언어를 저장함
    /// </summary>
    /// <param name="lang"></param>
    public bool SaveLanguage(SystemLanguage lang)
    {
        Debug.LogError(CurrentLangType +" "+ lang);
        // Returns false and writes nothing when the language is unchanged. A language outside the
        // five supported ones stays current as it is but is saved as "EN"; for example, a French
        // device keeps French now and reads back English on the next launch.
        if (CurrentLangType == lang)
            return false;

        CurrentLangType = lang;
        PlayerPrefManager.Instance.SetStringForKey("lang", GetLangTypeBySystemLang(lang));

        return true;
    }

    /// <summary>
    /// 언어 변경을 위한 sprite 변환 메서드
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="spriteName"></param>
    public void ReplaceSpriteByLang(UISprite sprite, string spriteName)
    {
        // Does nothing when there is no language object or no sprite.
        if(_currentLangTypeObj && sprite)
        {
            // Drops the first five characters, the length of "lang_", whatever the name starts
            // with; "lang_title" becomes "title".
            int langPrefixLength = "lang_".Length;
            string name = AceUtil.Instance.Substr(spriteName, langPrefixLength, spriteName.Length - langPrefixLength);
            UIAtlas atlas = _currentLangTypeObj.GetComponent<UIAtlas>();
            sprite.atlas = atlas;
            sprite.spriteName = name;
            sprite.MakePixelPerfect();
        }
    }
    
    public string GetCurrentLangType()
    {
        switch (_currentLangType)
        {
            case SystemLanguage.Korean:
                return LangKOStr;
            case SystemLanguage.English:
                return LangENStr;
            // All three Chinese variants map to "TW", and GetLangTypeByStringLang maps "TW" back
            // only to SystemLanguage.Chinese.
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                return LangTWStr;
            case SystemLanguage.Japanese:
                return LangJAStr;
            case SystemLanguage.Spanish:
                return LangESStr;
        }
        // Unsupported languages fall back to "EN", the same as in GetLangTypeBySystemLang.
        return LangENStr;
    }

    public string GetLangTypeBySystemLang(SystemLanguage langType)
    {
        switch(langType)
        {
            case SystemLanguage.Korean:
                return LangKOStr;
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                return LangTWStr;
            case SystemLanguage.Japanese:
                return LangJAStr;
            case SystemLanguage.Spanish:
                return LangESStr;
        }
        return LangENStr;
    }

    public SystemLanguage GetLangTypeByStringLang(string langType)
    {
        switch (langType)
        {
            case LangKOStr:
                return SystemLanguage.Korean;
            case LangTWStr:
                return SystemLanguage.Chinese;
            case LangJAStr:
                return SystemLanguage.Japanese;
            case LangESStr:
                return SystemLanguage.Spanish;
        }
        // Any other string, including "EN", gives English.
        return SystemLanguage.English;
    }
}
