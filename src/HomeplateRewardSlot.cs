/*
 * Shows the home-plate reward progress in one of three states. "open" appears when 10 or more home
 * plates are owned, "progress" below that, and "wait" with a countdown while a reward delivery is
 * still pending. The state comes from the reward ticket, the delivery schedule and the home-plate
 * count in the shared inventory. Claiming runs a server exchange, shows the results, and reloads
 * the inventory before redrawing.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class HomeplateRewardSlot : MonoBehaviour
{
    #region Functions : member
    public void SetInfo()
    {
        SetSlot();
    }

    /// <summary>
    /// If a reward ticket is owned, the count decides open or progress. Without a ticket, an
    /// expired delivery schedule is treated the same way, and an unexpired one shows the wait
    /// timer. A missing schedule only logs an error and leaves the display unchanged.
    /// </summary>
    private void SetSlot()
    {
        InventoryAsset iaTicket = GetHomeplateRewardTicketInInventoryAsset();

        if (iaTicket != null)
        {
            int iNum = GetHomeplateNumInInventoryAsset();
            int iTotalNum = 10;

            // Counts above 10 are clamped for display. For example, 12 shows "10/10" with a full
            // gauge, while 7 shows "7/10" with the gauge at 0.7.
            if (iNum >= 10)
            {
                iNum = 10;
                _switchStatus.SetCase("open");
                _lbNumOpen.text = iNum + "/" + iTotalNum;
                _sprGuageOpen.fillAmount = iNum / (float)iTotalNum;
            }
            else
            {
                _switchStatus.SetCase("progress");

                _lbNumProgress.text = iNum + "/" + iTotalNum;
                _sprGuageProgress.fillAmount = iNum / (float)iTotalNum;
            }
        }
        else
        {
            DeliverySchedule deliverySchedule = GameContext.Instance.Inventory.GetDeliveryScheduleByTag(GameConstant.homePlateRewardTag);

            if (deliverySchedule != null)
            {
                if (deliverySchedule.IsExpired() == true)
                {
                    int iNum = GetHomeplateNumInInventoryAsset();
                    int iTotalNum = 10;

                    if (iNum >= 10)
                    {
                        iNum = 10;
                        _switchStatus.SetCase("open");
                        _lbNumOpen.text = iNum + "/" + iTotalNum;
                        _sprGuageOpen.fillAmount = iNum / (float)iTotalNum;
                    }
                    else
                    {
                        _switchStatus.SetCase("progress");

                        _lbNumProgress.text = iNum + "/" + iTotalNum;
                        _sprGuageProgress.fillAmount = iNum / (float)iTotalNum;
                    }
                }
                else
                {
                    _switchStatus.SetCase("wait");
                    // Time left is the schedule time minus server time, divided by 1000. When the
                    // timer ends it calls Refresh so the slot can move to the next state.
                    float left = (deliverySchedule.time - GameContext.Instance.ServerTime) / 1000;
                    _timerWait.SetTimer(left, Refresh, true);
                }
            }
            else
            {
                Debug.LogError("@@@rewardDeliverySchedule is null, check asset");
            }
        }
    }

    /// <summary>
    /// Returns null when the ticket is not owned, which sends SetSlot to the delivery-schedule
    /// check.
    /// </summary>
    private InventoryAsset GetHomeplateRewardTicketInInventoryAsset()
    {
        Inventory inven = GameContext.Instance.Inventory;
        InventoryAsset ia = inven.GetOwnAsset(GameConstant.homePlateRewardTicketAssetCode);

        if (ia != null)
        {
            return ia;
        }

        return null;
    }

    /// <summary>
    /// Total count of owned home plates, or 0 when none are owned.
    /// </summary>
    private int GetHomeplateNumInInventoryAsset()
    {
        Inventory inven = GameContext.Instance.Inventory;
        InventoryAsset ia = inven.GetOwnAsset(GameConstant.homePlateAssetCode);

        if (ia != null)
        {
            return ia.GetTotalCnt();
        }

        return 0;
    }

    public void Refresh()
    {
        SetSlot();
    }

    #endregion

    #region Functions : OnClick
    public void OnClickRecvReward()
    {
        if (ToastManager.Instance != null)
        {
            ToastManager.Instance.TraceEvent(ToastEventType.HOMEPLATE);
        }

        // The exchange meta is kept so Process can use its image name for the result popup.
        _exchange = MetaInfoManager.Instance.GetMetaInfoExchange().GetExchange(GameConstant.homePlateRewardExchange);
        StartCoroutine(PelveVioCMD.Instance.Exchange(GameConstant.homePlateRewardExchange, Process, ProcessError));
    }

    /// <summary>
    /// Parses each "takeResults" entry into an ExchangeResult and attaches its "useResults"
    /// features when present. Entries that throw JsonException are skipped. The popup opens only if
    /// at least one entry parsed; the inventory is reloaded either way.
    /// </summary>
    public void Process(LitJson.JsonData data)
    {
        IDictionary info = data as IDictionary;
        List<ExchangeResult> takeListResult = new List<ExchangeResult>();

        JsonData takeResults = AceUtil.Instance.GetArrayJsonData(data, info, "takeResults");
        if (takeResults != null && takeResults.IsArray == true)
        {
            for (int i = 0; i < takeResults.Count; ++i)
            {
                try
                {
                    ExchangeResult item = JsonMapper.ToObject<ExchangeResult>(takeResults[i].ToJson());

                    IDictionary info2 = takeResults[i] as IDictionary;
                    JsonData useResults = AceUtil.Instance.GetArrayJsonData(takeResults[i], info2, "useResults");

                    if (useResults != null && useResults.IsArray == true)
                    {
                        item.SetAssetFeatures(useResults);
                    }

                    takeListResult.Add(item);
                }
                catch (JsonException)
                {
                    continue;
                }
            }
        }

        if (takeListResult.Count > 0)
        {
            PopupPack.Create(_exchange.imgName, takeListResult, true);
        }

        StartCoroutine(PelveVioCMD.Instance.GetInventory(ProcessInventory, true));
    }

    public bool ProcessError(string errorCode, JsonData errorParams)
    {
        return false;
    }

    /// <summary>
    /// Stores the new inventory before SetSlot so the redraw reads the updated counts and schedule.
    /// </summary>
    public void ProcessInventory(JsonData data)
    {
        GameContext.Instance.SetApiInventory(data);
        SetSlot();
    }
    #endregion

    void Start()
    {
    }

    void Update()
    {
    }

    #region Member Variable
    [SerializeField] private AceSwitch _switchStatus;

    [SerializeField] private AceTimer _timerWait;

    [SerializeField] private UISprite _sprGuageProgress;
    [SerializeField] private UILabel _lbNumProgress;

    [SerializeField] private UISprite _sprGuageOpen;
    [SerializeField] private UILabel _lbNumOpen;

    /// <summary>
    /// Set on each claim click and read by Process for the popup image.
    /// </summary>
    private MetaExchange _exchange;
    #endregion
}
