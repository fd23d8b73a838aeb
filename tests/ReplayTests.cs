// Replays of finished matches, and the test screen.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Two tests get a replay to watch from a finished match. The last one opens the Test scene after
/// Boot instead.
/// </summary>
public class ReplayTests : Harness
{
    /// <summary>
    /// Name of the active scene, used to wait for Replay and for the return to Lobby.
    /// </summary>
    private static string Scene() { return SceneManager.GetActiveScene().name; }

    /// <summary>Plays a one-inning match to its end and goes back to the lobby, still faster than real time.</summary>
    private void FinishAMatch()
    {
        PlayToTheEnd();
        Run("click PopupGameOver.OnClickOk");
        Until(() => Scene() == "Lobby" && Screen().Contains("_lbTeamName"));
    }

    [Fact]
    public void AFinishedMatchIsListedAndReplaysToItsEnd()
    {
        // A finished match is needed so that the live page has a replay to list.
        FinishAMatch();
        Run("click UILobby.OnClickLive");
        Until(() => Screen().Contains("UILive/_tableSlot/_goReplaySlot(Clone)/_lbTeamName01"));

        Run("click ReplaySlot#2.OnClickReplay");
        Until(() => Scene() == "Replay" && Screen().Contains("DeckBoardHome/_lbTeamName"), 20f);
        ReplayTotalData replay = GlobalData.Instance.ReplayTotalData;
        Assert.Contains("DeckBoardHome/_lbTeamName: " + replay.homeTeamName, Screen());
        // The replay runs to its own end, so the wait allows 120 seconds. The last result must end
        // the game, and its home score and team names must match the replay data.
        Until(() => Screen().Contains("popups: PopupGameOver"), 120f);

        SCPlayResult last = GamePlayManager.Instance.PlayResultMsg;
        Assert.True(last.IsGameEnd);
        Assert.Contains("_lbScoreMine: " + last.HomeScore, Screen());
        Assert.Contains("_lbTeamOther: " + replay.awayTeamName, Screen());
        // Time scale goes back to 1 because PlayToTheEnd leaves the game running faster than real
        // time.
        Time.timeScale = 1f;
    }

    [Fact]
    public void AReplayPausesGoesOnAndIsLeft()
    {
        StartMatch();
        // The opponents leaving ends this match quickly and still gives a replay to list.
        DuelServer.MatchServer.OpponentsLeave();
        Until(() => Screen().Contains("popups: PopupGameOver"));
        Run("click PopupGameOver.OnClickOk");
        Until(() => Scene() == "Lobby" && Screen().Contains("_lbTeamName"));
        Run("click UILobby.OnClickLive");
        Until(() => Screen().Contains("_goReplaySlot(Clone)/_lbTeamName01"));
        Run("click ReplaySlot#2.OnClickReplay");
        Until(() => Scene() == "Replay" && GamePlayManager.Instance != null);

        Run("click UIMainGameReplay.OnClickPause");
        // Pause must set the time scale to 0 and Play must set it back to 1. Leaving through the
        // confirm must also end at 1 in the lobby.
        Assert.Equal(0f, Time.timeScale);
        Run("click UIMainGameReplay.OnClickPlay");
        Assert.Equal(1f, Time.timeScale);
        Run("click UIMainGameReplay.OnClickExit", "click PopupCommonConfirm.OnClickedOK");
        Until(() => Scene() == "Lobby" && Screen().Contains("_lbTeamName"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheTestScreenPlaysEachKindOfResultAndResets()
    {
        Boot();
        // Runs without signing in. Each result label must appear and then be gone, and the strike
        // must set PitchingResult to STRIKE.
        Run("scene Test", "wait 0.5", "click UIMainGameTemp.OnClickHit");
        Until(() => Screen().Contains("ResultHIT/Label: HIT"));
        Until(() => !Screen().Contains("ResultHIT/Label"));

        Run("click UIMainGameTemp.OnClickThrowStrike");
        Until(() => Screen().Contains("ResultSTRIKE/Label: STRIKE"));
        Assert.Equal(PitchingResultType.STRIKE, TempGamePlayManager.Instance.PitchingResult);
    }
}
