/*
 * Terms consent popup. Its buttons open the terms page, choosing Korean or English by the current
 * language (English when no language manager exists), or the policy page. CheckToggles records
 * agreement once both toggles are on. After agreement it starts SDK initialisation and metadata
 * loading when a title scene manager exists, then closes this popup after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupTerms : UIPopup
{
    [SerializeField]
    private UIToggle _toggleTerms;
    [SerializeField]
    private UIToggle _togglePolicy;

    public static void Create(bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupTerms", isAccumulate, hasDimmedLayer, (GameObject goPopup) =>
        {
            var popup = goPopup.GetComponent<PopupTerms>();
            popup.SetInfo();
        });
    }

    public void SetInfo()
    {
    }

    #region local functions

    public void OnClickTerm()
    {
        if (LanguageManager.Instance != null)
        {
            if (LanguageManager.Instance.CurrentLangType == SystemLanguage.Korean)
            {
                Application.OpenURL(GameConstant.TERM_URL_KR);
            }
            else
            {
                Application.OpenURL(GameConstant.TERM_URL_EN);
            }
        }
        else
        {
            Application.OpenURL(GameConstant.TERM_URL_EN);
        }
    }

    public void OnClickPolicy()
    {
        Application.OpenURL(GameConstant.POLICY_URL);
    }

    /// <summary>
    /// Nothing happens unless both toggles are set. The agree_terms flag is saved first, and each
    /// qualifying call repeats every step, including starting another delayed close.
    /// </summary>
    public void CheckToggles()
    {
        if (_toggleTerms.value == true && _togglePolicy.value == true)
        {
            PlayerPrefManager.Instance.SetBoolForKey("agree_terms", true);

            if (TitleSceneManager.Instance != null)
            {
                GameLiftManager.Instance.InitSDK();
                MetaInfoManager.Instance.LoadMeta();
            }

            StartCoroutine(RemovePopup());
        }
    }

    #endregion

    #region coroutines

    /// <summary>
    /// WaitForSeconds uses scaled time, so a time scale of 0 would hold the popup open. This
    /// overload removes this specific popup rather than the default one.
    /// </summary>
    public IEnumerator RemovePopup()
    {
        yield return new WaitForSeconds(0.5f);
        PopupManager.Instance.RemovePopup(this);
    }

    #endregion

    void Start()
    {

    }

    void Update()
    {

    }
}
