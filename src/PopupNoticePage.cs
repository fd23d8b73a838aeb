/*
 * Shows one post box message, either a NoticeInfo or a GiftInfo, with its title, text and at most
 * one reward line. Collecting calls the mail or gift endpoint, then reloads the inventory, then
 * reloads the post box, and ProcessClose finally reopens the notice list. The back button takes
 * the same post box reload path without collecting.
 */
using LitJson;
using UnityEngine;

public class PopupNoticePage : UIFullScreenPopup
{
    [SerializeField]
    private UILabel _lbTitle;

    [SerializeField]
    private UIScrollView _scrollViewMessage;

    [SerializeField]
    private UILabel _lbMessage;

    [SerializeField]
    private AceSwitch _switchReward;

    [SerializeField]
    private GameObject _goBtnDetail;

    [SerializeField]
    private UILabel _lbAP;

    [SerializeField]
    private UILabel _lbCash;

    [SerializeField]
    private GameObject _goBtnCollect;

    private MessageInfo _messageInfo;

    public static void Create(MessageInfo messageInfo, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupNoticePage", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
            PopupNoticePage popup = goPopup.GetComponent<PopupNoticePage>();
            popup.SetInfo(messageInfo);
        });
    }

    public void SetInfo(MessageInfo messageInfo)
    {
        _messageInfo = messageInfo;

        _lbTitle.text = _messageInfo.title;
        _lbMessage.text = _messageInfo.content;


        // AP takes precedence over cash: a gift of 500 AP and 100 cash shows only the AP count.
        // With neither asset, the "none" case is used.
        if (_messageInfo.GetGiftAssetCnt(GameConstant.apAssetCode) != 0)
        {
            _switchReward.SetCase("rewardAP");
            _lbAP.text = AceUtil.Instance.ConvertComma(_messageInfo.GetGiftAssetCnt(GameConstant.apAssetCode));
        }
        else if (_messageInfo.GetGiftAssetCnt(GameConstant.cashAssetCode) != 0)
        {
            _switchReward.SetCase("rewardCash");
            _lbCash.text = AceUtil.Instance.ConvertComma(_messageInfo.GetGiftAssetCnt(GameConstant.cashAssetCode));
        }
        else
        {
            _switchReward.SetCase("none");
        }

        // Only a notice drives the detail button from its url and the collect button from isNew.
        // For a gift the detail button is hidden and the collect button keeps its prefab state.
        if (_messageInfo is NoticeInfo)
        {
            NoticeInfo noticeInfo = _messageInfo as NoticeInfo;
            _goBtnDetail.SetActive(!string.IsNullOrEmpty(noticeInfo.url));
            _goBtnCollect.SetActive(noticeInfo.isNew);
        }
        else
        {
            GiftInfo giftInfo = _messageInfo as GiftInfo;
            _goBtnDetail.SetActive(false);
        }

        _scrollViewMessage.contentPivot = UIWidget.Pivot.Top;
        _scrollViewMessage.ResetPosition();
    }


    public void OnClickDetail()
    {
        if (_messageInfo is NoticeInfo)
        {
            NoticeInfo noticeInfo = _messageInfo as NoticeInfo;
            if (!string.IsNullOrEmpty(noticeInfo.url))
            {
                Application.OpenURL(noticeInfo.url);
            }
        }
    }

    public void OnClickCollect()
    {
        if (_messageInfo is NoticeInfo)
        {
            NoticeInfo noticeInfo = _messageInfo as NoticeInfo;

            // Both branches pass the same callbacks, so a successful claim continues in
            // ProcessCollect and a failed one in ProcessError.
            StartCoroutine(PelveVioCMD.Instance.GetMailAsset(noticeInfo.mailId, ProcessCollect, ProcessError));
        }
        else
        {
            GiftInfo giftInfo = _messageInfo as GiftInfo;
            StartCoroutine(PelveVioCMD.Instance.GetGiftAsset(giftInfo.teamGiftId, ProcessCollect, ProcessError));

        }
    }

    public override void OnBackBtnClick()
    {
        StartCoroutine(PelveVioCMD.Instance.GetPostBox(ProcessClose));
    }

    /// <summary>
    /// The fresh post box is stored before PopupNotice.Create because the list popup builds its
    /// slots from GameContext. The lobby home page opens only when a lobby instance exists.
    /// </summary>
    public void ProcessClose(JsonData data)
    {
        GameContext.Instance.SetPostBoxInfo(data);

        PopupNotice.Create(false, true);
        if(UILobby.Instance != null)
        {
            UILobby.Instance.OpenPageHome();
        }
    }

    public void ProcessCollect(JsonData data)
    {
        StartCoroutine(PelveVioCMD.Instance.GetInventory(ProcessInventory, true));
    }

    /// <summary>
    /// The inventory is stored before the post box reload, so the claimed reward is already in
    /// GameContext when the popup closes.
    /// </summary>
    public void ProcessInventory(JsonData data)
    {
        GameContext.Instance.SetApiInventory(data);

        OnBackBtnClick();
    }


    /// <summary>
    /// Each of the three known codes opens a common alert keyed by the code itself. Other codes
    /// show nothing here, and every path returns false.
    /// </summary>
    public bool ProcessError(string errorCode, JsonData errorParams)
    {
       
        if (errorCode == "ALREADY_RECV_MAIL")
        {
            PopupCommonAlert.Create(errorCode, null, false, true);
        }
        else if (errorCode == "NOT_EXIST_GIFT")
        {
            PopupCommonAlert.Create(errorCode, null, false, true);
        }
        else if (errorCode == "NOT_EXIST_MAIL")
        {
            PopupCommonAlert.Create(errorCode, null, false, true);
        }
        return false;
    }

    void Start()
    {
    }

    void Update()
    {
    
    }
}
