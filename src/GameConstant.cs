/*
 * Holds game-wide settings in static fields that Init fills from a JSON object: asset codes,
 * exchange and tag names, duel point grades, attribute strings, exchange prefixes, login reward
 * exchanges and two URLs. Some fields start with built-in defaults that Init overwrites with
 * whatever the lookup returns. Others stay unset until Init runs, so code reading them must run
 * after it. Other classes read these fields directly; for example, TacticCard passes costStatAttr
 * when looking up a card's cost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public static class GameConstant {
    /// <summary>
    /// Each scalar field is read by key through AceUtil's typed getters, which receive both the
    /// JSON node and its dictionary view. The keys match the field names except policyUrl and
    /// inquiryUrl, which feed POLICY_URL and INQUIRY_URL.
    /// </summary>
    public static void Init(JsonData data) {
        // LitJson's JsonData implements IDictionary, so this is the same object seen as a
        // dictionary, not a copy.
        IDictionary dataDict = data;

        lvAssetCode = AceUtil.Instance.GetStringJsonData(data, dataDict, "lvAssetCode");
        expAssetCode = AceUtil.Instance.GetStringJsonData(data, dataDict, "expAssetCode");
        apAssetCode = AceUtil.Instance.GetStringJsonData(data, dataDict, "apAssetCode");
        cashAssetCode = AceUtil.Instance.GetStringJsonData(data, dataDict, "cashAssetCode");
        tutorialFinishTicket = AceUtil.Instance.GetStringJsonData(data, dataDict, "tutorialFinishTicket");
        changeTeamNameTicket = AceUtil.Instance.GetStringJsonData(data, dataDict, "changeTeamNameTicket");

        tutorialFinishExchange = AceUtil.Instance.GetStringJsonData(data, dataDict, "tutorialFinishExchange");

        duelPointGrade1 = AceUtil.Instance.GetIntJsonData(data, dataDict, "duelPointGrade1");
        duelPointGrade2 = AceUtil.Instance.GetIntJsonData(data, dataDict, "duelPointGrade2");
        duelPointGrade3 = AceUtil.Instance.GetIntJsonData(data, dataDict, "duelPointGrade3");
        duelPointGrade4 = AceUtil.Instance.GetIntJsonData(data, dataDict, "duelPointGrade4");
        duelPointGrade5 = AceUtil.Instance.GetIntJsonData(data, dataDict, "duelPointGrade5");

        // These assignments replace the literal defaults declared below for the attribute strings
        // and exchange prefixes, so after Init those values come from the JSON instead.
        costStatAttr = AceUtil.Instance.GetStringJsonData(data, dataDict, "costStatAttr");
        cardAssetAttr = AceUtil.Instance.GetStringJsonData(data, dataDict, "cardAssetAttr");
        regularAssetAttr = AceUtil.Instance.GetStringJsonData(data, dataDict, "regularAssetAttr");
        instantAssetAttr = AceUtil.Instance.GetStringJsonData(data, dataDict, "instantAssetAttr");
        allAssetAttr = AceUtil.Instance.GetStringJsonData(data, dataDict, "allAssetAttr");
        batterAssetAttr = AceUtil.Instance.GetStringJsonData(data, dataDict, "batterAssetAttr");
        pitcherAssetAttr = AceUtil.Instance.GetStringJsonData(data, dataDict, "pitcherAssetAttr");

        timeReduceExchangePrefix = AceUtil.Instance.GetStringJsonData(data, dataDict, "timeReduceExchangePrefix");
        lvUpExchangePrefix = AceUtil.Instance.GetStringJsonData(data, dataDict, "lvUpExchangePrefix");

        homePlateAssetCode = AceUtil.Instance.GetStringJsonData(data, dataDict, "homePlateAssetCode");
        homePlateRewardTicketAssetCode = AceUtil.Instance.GetStringJsonData(data, dataDict, "homePlateRewardTicketAssetCode");
        homePlateRewardExchange = AceUtil.Instance.GetStringJsonData(data, dataDict, "homePlateRewardExchange");
        homePlateRewardTag = AceUtil.Instance.GetStringJsonData(data, dataDict, "homePlateRewardTag");
        
        victoryPackAssetCode = AceUtil.Instance.GetStringJsonData(data, dataDict, "victoryPackAssetCode");
        victoryPackKeyAssetCode = AceUtil.Instance.GetStringJsonData(data, dataDict, "victoryPackKeyAssetCode");
        victoryPackExchange = AceUtil.Instance.GetStringJsonData(data, dataDict, "victoryPackExchange");
        victoryPackTag = AceUtil.Instance.GetStringJsonData(data, dataDict, "victoryPackTag");

        victoryRewardTicketAssetCode = AceUtil.Instance.GetStringJsonData(data, dataDict, "victoryRewardTicketAssetCode");
        victoryRewardExchange = AceUtil.Instance.GetStringJsonData(data, dataDict, "victoryRewardExchange");
        
        loginRewardTag = AceUtil.Instance.GetStringJsonData(data, dataDict, "loginRewardTag");

        // The login reward data must be a JSON array; when the lookup yields null or a non-array
        // value, the list is left as it was.
        JsonData exchanges = AceUtil.Instance.GetArrayJsonData(data, dataDict, "loginRewardExchanges");
        if(exchanges != null && exchanges.IsArray == true) {
            for(int i = 0; i < exchanges.Count; i++) {
                // Each element is serialized back to text and mapped into a new AssetExchange.
                // Entries are appended and the list is not cleared here, so a second Init call
                // adds the same exchanges again.
                loginRewardExchanges.Add(JsonMapper.ToObject<AssetExchange>(exchanges[i].ToJson()));
            }
        }

        POLICY_URL = AceUtil.Instance.GetStringJsonData(data, dataDict, "policyUrl");
        INQUIRY_URL = AceUtil.Instance.GetStringJsonData(data, dataDict, "inquiryUrl");
    }


    /// <summary>
    /// Help, terms and withdrawal links come in KR and EN pairs that Init never assigns, so they
    /// keep these declared values.
    /// </summary>
    public static string HELP_URL_KR        = "https://help.example/game-rule/";
    public static string HELP_URL_EN        = "https://help.example/game-rule/";
    public static string TERM_URL_KR        = "https://policy.example/policy";
    public static string TERM_URL_EN        = "https://policy.example/policy";
    public static string WITHDRAW_URL_KR    = "https://policy.example/policy";
    public static string WITHDRAW_URL_EN    = "https://policy.example/policy";
    /// <summary>
    /// INQUIRY_URL and POLICY_URL have no initializer and are null until Init assigns them.
    /// </summary>
    public static string INQUIRY_URL;
    public static string POLICY_URL;

    public static string lvAssetCode;
    public static string apAssetCode;
    public static string cashAssetCode;
    public static string expAssetCode;
    public static string tutorialFinishTicket;
    public static string changeTeamNameTicket;


    public static string tutorialFinishExchange;
    
    /// <summary>
    /// These ints have no initializer, so each reads 0 until Init assigns it.
    /// </summary>
    public static int duelPointGrade1;
    public static int duelPointGrade2;
    public static int duelPointGrade3;
    public static int duelPointGrade4;
    public static int duelPointGrade5;
    
    /// <summary>
    /// Fixed identifiers that Init does not load; they keep these literal values.
    /// </summary>
    public static string GET_SHOP_REWARD_ID = "Local_push_massage_001";
    public static string GET_VICTORY_REWARD_ID = "Local_push_massage_002";

    public static string homePlateAssetCode;
    public static string homePlateRewardTicketAssetCode;
    public static string homePlateRewardExchange;
    public static string homePlateRewardTag;

    public static string victoryPackAssetCode;
    public static string victoryPackKeyAssetCode;
    public static string victoryPackExchange;
    public static string victoryPackTag;

    public static string victoryRewardTicketAssetCode;
    public static string victoryRewardExchange;

    public static string loginRewardTag;

    /// <summary>
    /// Used only until Init runs. costStatAttr is the stat key that TacticCard.GetCost passes to
    /// GetStat.
    /// </summary>
    public static string costStatAttr          = "CO";
    public static string cardAssetAttr         = "CARD";

    public static string regularAssetAttr         = "REGULAR";
    public static string instantAssetAttr         = "INSTANT";
    public static string allAssetAttr         = "ALL";
    public static string batterAssetAttr       = "BATTER";
    public static string pitcherAssetAttr      = "PITCHER";

    public static string timeReduceExchangePrefix = "TIME_REDUCE_EXCHANGE_";
    public static string lvUpExchangePrefix       = "LV_UP_EXCHANGE_";

    /// <summary>
    /// Created empty at type initialization and filled only by Init, which appends in array order.
    /// </summary>
    public static List<AssetExchange> loginRewardExchanges = new List<AssetExchange>();
}
