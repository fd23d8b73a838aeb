// The card page: the deck and the owned cards, changing and sorting the deck, upgrading a card, and
// the rules they rest on.
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the card page with text steps passed to Run, then checks the text that Screen
/// returns, the deck string or the owned counts. TheDeckIsSentInItsOrderAndSwapsKeepEveryCard and
/// ACardsStatsAndCountsFollowItsLevel instead call Deck and MetaAsset directly.
/// </summary>
public class CardTests : Harness
{
    /// <summary>
    /// Reads the equipped deck that GameContext holds as comma-joined asset codes ordered by each
    /// unit's no, not by the order in which they arrived.
    /// </summary>
    private static string DeckOnServer()
    {
        return GameContext.Instance.EquippedDeck.GetDeckUnitsStr();
    }

    [Fact]
    public void TheCardPageShowsTheDeckTheSpareCardsAndACardsInfo()
    {
        SignIn();
        // The info popup of DeckCardSlot#11 must show Card 09, a card outside the deck, while Card
        // 03 sits in DeckSlot2 and Card 10 among the spare cards.
        Run("click UILobby.OnClickCard", "click DeckCardSlot#11.OnClickedShowCardInfo", "wait 0.3");

        string screen = Screen();
        Assert.Contains("DeckSlot2/_goCardSlot(Clone)/_lpCardName: Card 03", screen);
        Assert.Contains("_gridSecondCardSlot/_goSecondCardSlot(Clone)/_lpCardName: Card 10", screen);
        Assert.Contains("popups: PopupTacticCardInfo", screen);
        Assert.Contains("PopupTacticCardInfo(Clone)/_lpTitleCardName: Card 09", screen);
    }

    [Fact]
    public void AChosenCardTakesTheTappedPlaceAndTheHomeShowsIt()
    {
        SignIn();
        Run("click UILobby.OnClickCard", "click DeckCardSlot#11.OnClickedShowCardInfo", "click PopupTacticCardInfo.OnClickedUse", "wait 0.3",
            "click DeckCardSlot#3.OnClickedChange");
        // CARD_09 takes the third place, the one tapped through slot #3, and CARD_03 becomes a
        // spare card, as the later assert checks. The wait also needs isNeedUpdate to be false, so
        // the home page opens only once the change is no longer pending.
        Until(() => DeckOnServer() == "CARD_01,CARD_02,CARD_09,CARD_04,CARD_05,CARD_06,CARD_07,CARD_08" && !GameContext.Instance.EquippedDeck.isNeedUpdate);

        Run("wait 0.3", "click UILobby.OnClickBackHome");
        Until(() => Screen().Contains("HomeCardDeck/_coverPageDeck/_goHomeCard(Clone)/_lpCardName: Card 09"));
        Assert.Contains("_gridSecondCardSlot/_goSecondCardSlot(Clone)/_lpCardName: Card 03", Screen());
    }

    [Fact]
    public void DraggingADeckCardOntoAnotherSwapsThemAndLeavingSavesIt()
    {
        SignIn();
        Run("click UILobby.OnClickCard", "click DeckCardSlot#11.OnClickedShowCardInfo", "click PopupTacticCardInfo.OnClickedUse", "wait 0.3");
        // The first enabled DragDropSlot is dropped onto DeckSlot1. The asserts expect it to be
        // CARD_01 from DeckSlot0, so the deck then starts CARD_02,CARD_01.
        DragDropSlot first = Object.FindObjectOfType<UICard>().GetComponentsInChildren<DragDropSlot>().First(d => d.enabled);

        first.StartDragging();
        first.StopDragging(GameObject.Find("DeckSlot1").GetComponentInChildren<DeckCardSlot>().gameObject);
        // Escape leaves the page, and leaving is what saves the swap, so the deck string is read
        // only after isNeedUpdate turns false.
        Run("wait 0.3", "key Escape");
        Until(() => !GameContext.Instance.EquippedDeck.isNeedUpdate);

        Assert.StartsWith("CARD_02,CARD_01,CARD_03", DeckOnServer());
        Assert.Contains("DeckSlot0/_goCardSlot(Clone)/_lpCardName: Card 02", Screen());
    }

    [Fact]
    public void SortingOrdersTheSpareCards()
    {
        SignIn();
        Run("click UILobby.OnClickCard", "click UICard.OnClickedDeckSort", "wait 0.1");

        // Keeps only unused slots that hold a card, which drops the empty slots and the deck
        // cards. After sorting, CARD_10 must come before CARD_09.
        var spare = Object.FindObjectOfType<UICard>().GetComponentsInChildren<DeckCardSlot>().Where(s => !s.IsUsed && s.CardAsset != null).Select(s => s.CardAsset.assetCode);
        Assert.Equal(new[] { "CARD_10", "CARD_09" }, spare);
    }

    [Fact]
    public void UpgradingSpendsTheCashAndRaisesTheLevelUntilTheCashRunsShort()
    {
        SignIn();
        Run("click UILobby.OnClickCard", "click DeckCardSlot#1.OnClickedUpgradeCard");
        // Upgrading the card in DeckSlot0 leaves 5 cash and raises it to Lv.2. The next upgrade,
        // for DeckSlot4, needs more than those 5, so the alert shows and that card stays at Lv.1.
        Until(() => Screen().Contains("popups: PopupCardUpgrade") && Screen().Contains("_lbCash: 5"));
        Assert.Contains("DeckSlot0/_goCardSlot(Clone)/_lbLv: Lv.2", Screen());

        Run("click PopupCardUpgrade.OnClickClose", "click DeckCardSlot#5.OnClickedUpgradeCard");
        Until(() => Screen().Contains("popups: PopupCommonAlert"));
        Assert.Contains("Not enough cash.", Screen());
        Assert.Contains("DeckSlot4/_goCardSlot(Clone)/_lbLv: Lv.1", Screen());
    }

    [Fact]
    public void TheDeckIsSentInItsOrderAndSwapsKeepEveryCard()
    {
        // The units arrive with no 2, 3 and 1, and are read back ordered by no as A,B,C. Swapping
        // A and C then gives C,B,A, where the arrival order B,C,A would have given B,A,C.
        Deck deck = JsonMapper.ToObject<Deck>("{\"deckUnits\":[{\"assetCode\":\"B\",\"no\":2},{\"assetCode\":\"C\",\"no\":3},{\"assetCode\":\"A\",\"no\":1}]}");

        deck.ChangeCardIndex("A", "C");
        Assert.Equal("C,B,A", deck.GetDeckUnitsStr());
        // ChangeCard puts D in B's place, keeps the order and sets isNeedUpdate. Afterwards B is
        // no longer found in the deck.
        deck.ChangeCard("B", "D");
        Assert.Equal(("C,D,A", true), (deck.GetDeckUnitsStr(), deck.isNeedUpdate));
        Assert.False(deck.ExistDeck("B"));
    }

    [Fact]
    public void ACardsStatsAndCountsFollowItsLevel()
    {
        SignIn();
        MetaAsset card = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset("CARD_02");

        // On CARD_02, PW rises by one per level: levels 1, 3 and 5 give 4, 6 and 8.
        Assert.Equal(new[] { 4, 6, 8 }, new[] { 1, 3, 5 }.Select(lv => card.GetStat("PW", lv)));
        // GetLvCnt(0) is 0, GetLvCnt(2) is 3 and GetNextLvCnt(3) is 4. Level 5 counts as the top
        // level, while level 4 does not.
        Assert.Equal((0, 3, 4), (card.GetLvCnt(0), card.GetLvCnt(2), card.GetNextLvCnt(3)));
        Assert.Equal(new[] { false, true }, new[] { 4, 5 }.Select(card.IsMaxLv));
    }
}
