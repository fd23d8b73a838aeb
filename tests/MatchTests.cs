// Live matches: matchmaking, the match server's login, the turns and the end of the game.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests : Harness
{
    /// <summary>
    /// Name of the active scene, used to follow the flow from Lobby to Loading to Game and back.
    /// </summary>
    private static string Scene() { return SceneManager.GetActiveScene().name; }

    [Fact]
    public void PlayShowsTheMatchingPopupAndCancelCloses()
    {
        SignIn();
        // With BotAfterSeconds set to infinity the bot wait never ends, so the match popup stays
        // open for the Escape and cancel checks.
        DuelServer.Matchmaking.BotAfterSeconds = double.PositiveInfinity;
        // This Escape, sent right after Play, must not close the match popup. The popup closes
        // only through the second Escape, sent once its button is enabled.
        Run("click PopupTutorial.OnClickBG", "click UIHome.OnClickPlay", "key Escape");
        Assert.Contains("popups: PopupMatch", Screen());
        Assert.Contains("PopupMatch(Clone)/MapName: ", Screen());
        Run("click PopupMatch.OnClickTip");
        Assert.Contains("PopupMatch(Clone)/Tip: Tip: batters'", Screen());

        Until(() => Object.FindObjectOfType<PopupMatch>().GetComponentInChildren<UIButton>().isEnabled);
        Run("key Escape");
        Until(() => Screen().Contains("popups: none"));
        Assert.Equal("Lobby", Scene());
    }

    [Fact]
    public void AMatchFoundLeadsThroughLoadingToTheGameWithBothTeams()
    {
        SignIn();
        Run("click PopupTutorial.OnClickBG", "click UIHome.OnClickPlay");
        // These waits get 20 seconds, since a match must be found and two scenes loaded first.
        Until(() => Scene() == "Loading", 20f);
        Assert.Contains("UILoading/Tip: Tip: ", Screen());
        Until(() => Scene() == "Game" && Screen().Contains("DeckBoardAway/_lbTeamName"), 20f);

        string game = Screen();
        Assert.Contains("DeckBoardAway/_lbTeamName: Desert Foxes", game);
        // The match success message must name the signed-in team, Team4, and the away board must
        // show the opponent, Desert Foxes.
        Assert.Equal("Team4", GlobalData.Instance.MatchSuccess.MyTeamName);
    }

    [Fact]
    public void NoMatchInTimeShowsTheTimeOutAlert()
    {
        SignIn();
        DuelServer.Matchmaking.BotAfterSeconds = double.PositiveInfinity;
        // With no bot and a one-second timeout, matchmaking must give up and show the no-match
        // alert.
        DuelServer.Matchmaking.TimeoutSeconds = 1;
        Run("click PopupTutorial.OnClickBG", "click UIHome.OnClickPlay");
        Until(() => Screen().Contains("No match was found."));
        Assert.Contains("popups: PopupCommonAlert", Screen());
    }

    [Fact]
    public void ARefusedLoginShowsTheErrorAndGoesBackToTheLobby()
    {
        SignIn();
        // With logins refused, the error popup must show, the lobby must come back and
        // CNetworkManager must be disconnected.
        DuelServer.MatchServer.RefuseLogins = true;
        Run("click PopupTutorial.OnClickBG", "click UIHome.OnClickPlay");
        Until(() => Screen().Contains("popups: PopupError"), 20f);
        Until(() => Scene() == "Lobby" && Screen().Contains("_lbTeamName"));
        Assert.False(CNetworkManager.Instance.IsConnected());
    }

    [Fact]
    public void ChoosingACardPlaysTheTurnAndTheNextOneIsDealt()
    {
        StartMatch();
        SCTurnStart first = GamePlayManager.Instance.TurnStartMsg;
        // The same slot is clicked twice to play the card. Slot #2 maps to MyDrawCards[1], as the
        // assert checks, so slot numbers count from 1.
        Run("click TacticCardBtnSlot#2.OnClickCardSlot", "click TacticCardBtnSlot#2.OnClickCardSlot");
        Until(() => GamePlayManager.Instance.TurnStartMsg != first);

        SCPlayResult result = GamePlayManager.Instance.PlayResultMsg;
        Assert.Equal(first.MyDrawCards[1].Name, result.MyUseTacticCard.Name);
        Assert.Contains("Scoreboard/_lbInning: " + result.Inning, Screen());
        // The play must leave some visible effect: a count or score above zero, a change of sides,
        // or a pitching result at or past HIT in the enum.
        Assert.True(result.BallCount + result.StrikeCount + result.OutCount + result.HomeScore + result.AwayScore > 0 || result.IsOffensiveDefensiveChange
            || result.PitchingResult >= PitchingResultType.HIT);
    }

    [Fact]
    public void TheDearestCardCanBePlayedEveryTurnAndOnlyOnce()
    {
        StartMatch();
        for (int turn = 0; turn < 2; turn++)
        {
            SCTurnStart start = GamePlayManager.Instance.TurnStartMsg;
            // OrderBy Cost then Last picks the dearest card, and on a tie the last of them, since
            // OrderBy keeps order. IndexOf finds its place and +1 gives the slot number.
            string slot = "click TacticCardBtnSlot#" + (start.MyDrawCards.IndexOf(start.MyDrawCards.OrderBy(c => c.Cost).Last()) + 1) + ".OnClickCardSlot";
            Run("wait 1", slot, slot);
            // A third click on the played slot must come back disabled, so a card plays at most
            // once per turn.
            Assert.Equal("TacticCardBtnSlot is disabled\n", Run(slot));
            Until(() => GamePlayManager.Instance.TurnStartMsg != start);
        }
        // After two turns of playing the dearest card, RemainCost must still be at least 3.
        Assert.True(GamePlayManager.Instance.TurnStartMsg.RemainCost >= 3);
    }

    [Fact]
    public void ATurnLeftToTimeOutPlaysACardAndTheNextHasTheSecondTimeUntilACardIsPlayedByHand()
    {
        StartMatch();
        AceTimer timer = Object.FindObjectOfType<CardDeckBoardLiveMine>().GetComponentInChildren<AceTimer>();
        // A time scale of 4 lets the turn time out within the 15-second wait. The scale is set
        // back to 1 before the timer is read.
        Time.timeScale = 4f;
        SCTurnStart first = GamePlayManager.Instance.TurnStartMsg;
        Until(() => GamePlayManager.Instance.TurnStartMsg != first, 15f);
        Time.timeScale = 1f;
        Assert.NotNull(GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard);
        // A turn after a timeout must start with between 4 and 5 seconds left. After a card is
        // played by hand, the next turn is back to 9 to 10 seconds.
        Assert.InRange(timer.GetRemainTime(), 4f, 5f);

        SCTurnStart second = GamePlayManager.Instance.TurnStartMsg;
        Run("wait 1", "click TacticCardBtnSlot#1.OnClickCardSlot", "click TacticCardBtnSlot#1.OnClickCardSlot");
        Until(() => GamePlayManager.Instance.TurnStartMsg != second);
        Assert.Equal(second.MyDrawCards[0].Name, GamePlayManager.Instance.PlayResultMsg.MyUseTacticCard.Name);
        Assert.InRange(timer.GetRemainTime(), 9f, 10f);
    }

    [Fact]
    public void AnEmoticonIsAnsweredByTheOpponents()
    {
        StartMatch();
        Run("click CardDeckBoardLiveMine.OnClickEmoticon", "click EmoticonBtnSlot#2.OnClickSlot");
        // The opponents' answer must appear as exactly one EmoticonSlot on their board.
        Until(() => Object.FindObjectOfType<CardDeckBoardLiveOther>().GetComponentsInChildren<EmoticonSlot>().Length == 1);
    }

    [Fact]
    public void PlayingToTheEndShowsTheResultAndTheLobbyTheNewDuelPoints()
    {
        PlayToTheEnd();
        Time.timeScale = 1f;

        // The last team in World.Teams is taken as the player's. It must hold exactly one result,
        // and its duelPoint must later show as _lbElo in the lobby.
        DuelServer.Team team = DuelServer.World.Teams[DuelServer.World.Teams.Count - 1];
        int points = team.duelPoint;
        Assert.Equal(1, team.winCnt + team.loseCnt + team.drawCnt);
        Assert.Contains("_lbTeamMine: Team4", Screen());
        Run("click PopupGameOver.OnClickOk");
        Until(() => Scene() == "Lobby" && Screen().Contains("_lbElo: " + points));
    }

    [Fact]
    public void TheOpponentLeavingEndsTheGameForThePlayer()
    {
        StartMatch();
        DuelServer.MatchServer.OpponentsLeave();
        Until(() => Screen().Contains("popups: PopupGameOver"));
        // When the opponents leave, the player's team must end with 1020 duel points.
        Assert.Equal(1020, DuelServer.World.Teams[DuelServer.World.Teams.Count - 1].duelPoint);
    }

    [Fact]
    public void TheHomeTeamBatsInTheBottomAndTheAwayTeamInTheTop()
    {
        GamePlayManager manager = null;
        GlobalData global = null;
        // Builds a scene holding only GlobalData and GamePlayManager, so IsOffense can be checked
        // without a match.
        Scene(() => { global = Scenes.Add<GlobalData>("GlobalData"); manager = Scenes.Add<GamePlayManager>("GamePlayManager"); });
        global.MatchSuccess = new SCMatchSucess { HomeAway = TeamType.AWAY };

        // As the away team the player is on offense in the starting inning mode but not in BOTTOM.
        // As home, the same BOTTOM inning makes the player the offense. ListRunnerInfo must hold
        // four entries.
        Assert.True(manager.IsOffense());
        manager.PlayResultMsg.InningMode = InningMode.BOTTOM;
        Assert.False(manager.IsOffense());
        global.MatchSuccess.HomeAway = TeamType.HOME;
        Assert.True(manager.IsOffense());
        Assert.Equal(4, manager.ListRunnerInfo.Count);
    }

    [Fact]
    public void TheOpponentsRunCountsToItsOwnScore()
    {
        GamePlayManager manager = null;
        GlobalData global = null;
        Scoreboard board = null;
        Scene(() => { global = Scenes.Add<GlobalData>("GlobalData"); manager = Scenes.Add<GamePlayManager>("GamePlayManager"); board = Scenes.Add<Scoreboard>("Scoreboard"); });
        global.MatchSuccess = new SCMatchSucess { HomeAway = TeamType.HOME };
        // As home, the board's mine side shows the home score, so an AwayScore of 1 must show as
        // the other team's score while mine stays 0.
        board.SetScoreBoard();

        manager.PlayResultMsg.AwayScore = 1;
        board.AddScore();
        Assert.Contains("Scoreboard/_lbScoreOther: 1", Screen());
        Assert.Contains("Scoreboard/_lbScoreMine: 0", Screen());
    }
}
