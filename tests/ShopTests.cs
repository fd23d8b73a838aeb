// The shop, packs, rewards and purchases.
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Most tests sign in, use the shop or a reward slot, and check owned counts through Own or Cards.
/// </summary>
public class ShopTests : Harness
{
    /// <summary>
    /// Sums the owned counts of CARD_01 to CARD_10. The "00" format pads 1 to CARD_01 and leaves 10
    /// as CARD_10.
    /// </summary>
    private static int Cards()
    {
        int total = 0;
        for (int i = 1; i <= 10; i++) total += Own("CARD_" + i.ToString("00"));
        return total;
    }

    [Fact]
    public void TheShopListsPacksCashAndApWithStorePrices()
    {
        SignIn();
        Run("click UILobby.OnClickShop", "wait 0.3");

        string screen = Screen();
        Assert.Contains("UIShop/_gridPack/_goShopSlot(Clone)/_lpName: Pack Ap", screen);
        // Prices show as the store's formatted strings, here $0.99.
        Assert.Contains("UIShop/_gridCash/_goShopSlot(Clone)/_lbPriceMoney: $0.99", screen);
        Assert.Contains("UIShop/_gridAp/_goShopSlot(Clone)/_lbOutputAp: 500", screen);
    }

    [Fact]
    public void APackBoughtWithApOpensIntoCards()
    {
        SignIn();
        int cards = Cards();
        Run("click UILobby.OnClickShop", "wait 0.3", "click ShopSlot#1.OnShopSlotClick", "click PopupPackInfo.OnClickBuy");
        // Buying the pack with AP must add 4 cards and leave AP at 200 before the pack popup shows
        // its items.
        Until(() => Cards() == cards + 4 && Screen().Contains("_lbAp: 200"));

        Until(() => Screen().Contains("PopupPack(Clone)/PackItem0/_lbCount: x"));
        Assert.Contains("popups: PopupPack", Screen());
    }

    [Fact]
    public void AnUnpaidPurchaseGivesNothingAndAPaidOneGivesTheCash()
    {
        SignIn();
        Run("click UILobby.OnClickShop", "wait 0.3", "click ShopSlot#3.OnShopSlotClick", "wait 0.3", "click PopupShopBuyApCash.OnClickBuy", "wait 0.5");
        // With no payment, cash must stay at 15 and AuthRefreshEnable must be true. After
        // PayNextPurchase, the same click must bring the server's cash to 115.
        Assert.Equal(15, Own("CASH"));
        Assert.True(FirebaseManager.Instance.AuthRefreshEnable);

        StoreStandIn.PayNextPurchase();
        Run("click PopupShopBuyApCash.OnClickBuy");
        Until(() => DuelServer.World.Teams[DuelServer.World.Teams.Count - 1].Count("CASH") == 115);
    }

    [Fact]
    public void TheLoginRewardIsTakenOnceThenWaitsForTheNext()
    {
        SignIn();
        Run("click UILobby.OnClickShop", "wait 0.3", "click ShopRewardSlot.OnClickRecvReward");
        // The first claim must raise AP to 400 and use up LOGIN_TOKEN_1. The second must show the
        // wait timer and leave AP at 400.
        Until(() => Screen().Contains("_lbAp: 400"));
        Assert.Equal(0, Own("LOGIN_TOKEN_1"));

        Run("click ShopRewardSlot.OnClickRecvReward");
        Until(() => Screen().Contains("_waitCaseTimer/_lbTime"));
        Assert.Equal(400, Own("AP"));
    }

    [Fact]
    public void TheHomePlateRewardOpensAPackAndWaitsForTheNextTicket()
    {
        SignIn();
        int cards = Cards();
        Run("click HomeplateRewardSlot.OnClickRecvReward");
        Until(() => Screen().Contains("HomeplateRewardSlot/_timerWait/_lbTime"));

        Assert.Equal(cards + 4, Cards());
        // The claim must add 4 cards and use up both HOMEPLATE and HOMEPLATE_TICKET.
        Assert.Equal((0, 0), (Own("HOMEPLATE"), Own("HOMEPLATE_TICKET")));
    }

    [Fact]
    public void TheVictoryPackFinishesNowForCash()
    {
        SignIn();
        int cards = Cards();
        Run("click WinningRewardSlot.OnClickSlot", "wait 0.3", "click PopupPackInfo.OnClickFinishNow");
        Until(() => Cards() == cards + 4);

        // Finishing now must leave 14 cash and remove the VICTORY delivery schedule.
        Assert.Equal(14, Own("CASH"));
        Assert.Null(GameContext.Instance.Inventory.GetDeliveryScheduleByTag("VICTORY"));
    }

    [Fact]
    public void ADeliveredVictoryPackIsTakenAndOpened()
    {
        SignIn();
        int cards = Cards();
        // Runs 5.5 seconds of frames, by which time the victory timer must read zero and have
        // stopped.
        Program.RunFrames(5.5f);
        Assert.Contains("WinningRewardSlot/_timerOpening/_lbTime: 00:00:00", Screen());
        Assert.False(Object.FindObjectOfType<WinningRewardSlot>().GetComponentInChildren<AceTimer>().IsCounting());
        Run("click WinningRewardSlot.OnClickSlot", "wait 0.5", "click PopupPackInfo.OnClickOpen");
        Until(() => Cards() == cards + 4);

        Assert.Equal(0, Own("VICTORY_TICKET"));
    }

    [Fact]
    public void AnExchangeCountsItsGoodsAndAScheduleIsDueAtItsTime()
    {
        SignIn();
        MetaExchange pack = MetaInfoManager.Instance.GetMetaInfoExchange().GetExchange("PACK_CASH");

        // The take list of PACK_CASH must hold 50 AP, 4 cards and no CASH.
        Assert.Equal((50, 4, 0), (pack.GetAssetCntInTakeList("AP"), pack.GetCardCntInTakeList(), pack.GetAssetCntInTakeList("CASH")));
        // A schedule at the current ServerTime must count as expired and one a unit later must
        // not, so the boundary itself counts as expired.
        var schedule = new DeliverySchedule { time = GameContext.Instance.ServerTime };
        Assert.True(schedule.IsExpired());
        schedule.time++;
        Assert.False(schedule.IsExpired());
    }
}
