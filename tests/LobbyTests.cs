// The lobby's other jobs: friends and profiles, the ranking, the postbox, the options, the team
// name, the tutorial and quitting.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Most tests sign in and work through Run steps and Screen text. The last test calls AceUtil and
/// FriendList directly.
/// </summary>
public class LobbyTests : Harness
{
    /// <summary>
    /// Signs in, opens the social page and waits for the invite id label. Each social test
    /// therefore starts with the page drawn and the request from Seaside Gulls listed.
    /// </summary>
    private void OpenSocial()
    {
        SignIn();
        Run("click UILobby.OnClickSocial");
        Until(() => Screen().Contains("_lbMyInviteId"));
    }

    [Fact]
    public void TheSocialPageListsTheRequestAndAcceptingMakesAFriend()
    {
        OpenSocial();
        Assert.Contains("_gridRequest/FriendRequestedSlot(Clone)/_labelName: Seaside Gulls", Screen());

        // Accepting must move Seaside Gulls from the request grid to the friend grid and remove
        // the request grid from the screen entirely.
        Run("click FriendRequestedSlot.OnClickAccept");
        Until(() => Screen().Contains("_gridFriend/FriendListSlot(Clone)/_labelName: Seaside Gulls"));
        Assert.DoesNotContain("_gridRequest/", Screen());
    }

    [Fact]
    public void DenyingARequestLeavesNoFriend()
    {
        OpenSocial();
        Run("click FriendRequestedSlot.OnClickReject");
        Until(() => !Screen().Contains("_gridRequest/"));
        Assert.DoesNotContain("_gridFriend/", Screen());
        // Rejecting must leave the friend list in GameContext empty as well as the screen.
        Assert.Empty(GameContext.Instance.FriendList.friends);
    }

    [Fact]
    public void InvitingByIdMakesAFriendAndRefusalsShowTheirAlerts()
    {
        OpenSocial();
        // FOXES02 is accepted and NOBODY matches no team. A second invite to FOXES02 is refused as
        // already a friend, which shows the first invite made the friendship at once.
        Run("click UIInput.set_value FOXES02", "click UISocial.OnClickInvite");
        Until(() => Screen().Contains("Friend request sent."));
        // Each alert is closed with OnClickedOK before the next id is typed and sent.
        Run("click PopupCommonAlert.OnClickedOK", "click UIInput.set_value NOBODY", "click UISocial.OnClickInvite");
        Until(() => Screen().Contains("There is no team with that ID."));
        Run("click PopupCommonAlert.OnClickedOK", "click UIInput.set_value FOXES02", "click UISocial.OnClickInvite");
        Until(() => Screen().Contains("That team is already your friend."));
    }

    [Fact]
    public void AFriendsProfileShowsItsDeckAndRemovingTakesItOffThePage()
    {
        OpenSocial();
        Run("click FriendRequestedSlot.OnClickAccept");
        Until(() => Screen().Contains("FriendListSlot(Clone)/_labelName"));

        // The profile must show the friend's name and deck, Card 08 among them. Removing from the
        // profile must clear both the list row and the friends in GameContext.
        Run("click FriendListSlot.OnClickSlot");
        Until(() => Screen().Contains("PopupProfile(Clone)/_lbUserName: Seaside Gulls"));
        Assert.Contains("PopupProfile(Clone)/_gridDeckSlot/_goCardSlot(Clone)/_lpCardName: Card 08", Screen());
        Run("click PopupProfile.OnClickRemoveFriend");
        Until(() => !Screen().Contains("FriendListSlot(Clone)/_labelName"));
        Assert.Empty(GameContext.Instance.FriendList.friends);
    }

    [Fact]
    public void TheRankingListsTeamsByDuelPointsAndOpensTheirProfiles()
    {
        SignIn();
        Run("click UIHome.OnClickRanking");
        Until(() => Screen().Contains("popups: PopupRanking"));
        string ranking = Screen();
        // IndexOf positions in the screen text stand for the display order, which must run Ice
        // Bears, Seaside Gulls, Desert Foxes. A name that is missing gives -1 and fails the check.
        Assert.True(ranking.IndexOf("Ice Bears") < ranking.IndexOf("Seaside Gulls") && ranking.IndexOf("Seaside Gulls") < ranking.IndexOf("Desert Foxes"));

        // An empty JSON reply passed to ProcessOtherTeamInfo must not open a profile, even after a
        // one-second wait. A real click afterwards must open the Ice Bears profile.
        Object.FindObjectOfType<RankingSlot>().ProcessOtherTeamInfo(LitJson.JsonMapper.ToObject("{}"));
        Run("wait 1");
        Assert.DoesNotContain("PopupProfile", Screen());

        Run("click RankingSlot.OnClickSlot");
        Until(() => Screen().Contains("PopupProfile(Clone)/_lbUserName: Ice Bears"));
    }

    [Fact]
    public void ThePostboxGivesAMailAndAGift()
    {
        SignIn();
        Run("click PopupTutorial.OnClickBG", "click UIHome.OnClickPost");
        Until(() => Screen().Contains("popups: PopupNotice"));
        // Message #2 carries the AP gift. Collecting it raises AP to 400, and the newline right
        // after PopupNotice shows that the message page closed and only the postbox is left.
        Run("click NoticeMessageSlot#2.OnClickSlot");
        Until(() => Screen().Contains("Here is some AP to start with."));
        Run("click PopupNoticePage.OnClickCollect");
        Until(() => Own("AP") == 400 && Screen().Contains("popups: PopupNotice\n"));

        Run("click NoticeMessageSlot#1.OnClickSlot", "wait 0.2", "click PopupNoticePage.OnClickCollect");
        // Collecting message #1 raises cash to 35 and leaves one message, which must be a
        // NoticeInfo.
        Until(() => Own("CASH") == 35 && GameContext.Instance.PostBoxInfo.listMessage.Count == 1);
        Assert.IsType<NoticeInfo>(GameContext.Instance.PostBoxInfo.listMessage[0]);
    }

    [Fact]
    public void OptionTogglesAreKeptThroughAReloadAndSigningOutGoesBackToTheTitle()
    {
        SignIn();
        // Toggles #1, #2 and #4 are each set off and followed by their own handler. All three
        // stored keys must then read false, and vibration must be disabled.
        Run("click UIHome.OnClickSetting", "click UIToggle#1.Set false", "click PopupOption.OnToggleMusicChanged",
            "click UIToggle#2.Set false", "click PopupOption.OnToggleSoundChanged", "click UIToggle#4.Set false", "click PopupOption.OnToggleVibChanged");
        Assert.Equal(new[] { false, false, false }, new[] { "music_on", "sound_on", "vibration_on" }.Select(PlayerPrefManager.Instance.GetBoolForKey));
        Assert.False(VibrationPlayer.Instance.IsEnabled());

        Run("click PopupOption.OnClickReload");
        // After the reload the lobby must come back with Team4, and music must still be off, so
        // the setting outlives the reload.
        Until(() => SceneManager.GetActiveScene().name == "Lobby" && Screen().Contains("_lbTeamName: Team4"));
        Assert.False(PlayerPrefManager.Instance.GetBoolForKey("music_on"));

        Run("click UIHome.OnClickSetting", "click PopupOption.SignOut");
        Until(() => SceneManager.GetActiveScene().name == "Title" && Screen().Contains("Play as guest"));
        // Signing out must bring back the title with the guest option and leave Firebase with no
        // current user.
        Assert.Null(FirebaseManager.Instance.auth.CurrentUser);
    }

    [Fact]
    public void TheTeamNameChangesOnceWithItsTicket()
    {
        SignIn();
        // The first change must succeed. The second must be refused with the ticket message and
        // leave Harbor Owls as the name.
        Run("click UIHome.ShowNameChangePopup", "click UIInput.set_value Harbor Owls", "click PopupChangeName.OnClickConfirm");
        Until(() => Screen().Contains("_lbTeamName: Harbor Owls"));

        Run("click UIHome.ShowNameChangePopup", "click UIInput.set_value Night Owls", "click PopupChangeName.OnClickConfirm");
        Until(() => Screen().Contains("A name change ticket is needed"));
        Assert.Contains("_lbTeamName: Harbor Owls", Screen());
    }

    [Fact]
    public void LabelsTakeTheirTextFromTheStringsTable()
    {
        SignIn();
        Assert.Contains("PopupTutorial(Clone)/Text: Welcome", Screen());
        Run("click PopupTutorial.OnClickBG", "click UIHome.OnClickSetting");
        // The options label must join the strings-table text with the team's FId.
        Assert.Contains("PopupOption(Clone)/Id: Player ID: " + GameContext.Instance.FId, Screen());
        Assert.Contains("PopupOption(Clone)/Google: Link Google", Screen());

        Run("key Escape", "click UILobby.OnClickSocial");
        Until(() => Screen().Contains("FriendRequestedSlot(Clone)/PlayerId: ID: GULLS01"));
        Run("click UILobby.OnClickCard", "click DeckCardSlot#11.OnClickedShowCardInfo", "wait 0.3");
        Assert.Contains("PopupTacticCardInfo(Clone)/CardType: Normal", Screen());
        Assert.Contains("PopupTacticCardInfo(Clone)/CardLv: Lv.1", Screen());
        Run("key Escape", "click UICard.OnClickedDeckSort");
        Assert.Contains("UICard/DeckSortOption: Cost: high first", Screen());
    }

    [Fact]
    public void TheTutorialStepsAreKeptForTheTeam()
    {
        SignIn();
        // The key includes teamId, so the tutorial progress is kept per team. Dismissing the popup
        // must store 1 and leave no popup open.
        string key = "tutorial_progressed_" + GameContext.Instance.TeamInfo.teamId;
        Assert.Contains("popups: PopupTutorial", Screen());
        Run("click PopupTutorial.OnClickBG");
        Until(() => PlayerPrefManager.Instance.GetIntForKey(key) == 1);
        Assert.Contains("popups: none", Screen());
    }

    [Fact]
    public void TheBackKeyOnTheHomeAsksToQuitAndQuits()
    {
        SignIn();
        // The tutorial is closed first, so Escape reaches the home page and brings up the quit
        // question. Confirming must set Application.HasQuit.
        Run("click PopupTutorial.OnClickBG", "key Escape");
        Assert.Contains("Quit the game?", Screen());
        Run("click PopupCommonConfirm.OnClickedOK");
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void DuelPointsPickTheGradeAndFriendsAreKnownByTeam()
    {
        SignIn();
        // Each point value here falls one grade above the one before it: 1099 gives 1, 1100 gives
        // 2, 1599 gives 3, 1600 gives 4 and 2000 gives 5.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, new[] { 1099, 1100, 1599, 1600, 2000 }.Select(AceUtil.Instance.GetEloSpriteIndex));

        var friends = new FriendList();
        friends.friends.Add(new Friend { teamId = 2 });
        friends.friends.Add(new Friend { teamId = 3 });
        // Removing team 9, which is not in the list, must change nothing. Removing 2 leaves only
        // team 3.
        friends.RemoveFriend(9);
        friends.RemoveFriend(2);
        Assert.Equal((false, true, 1), (friends.IsFriend(2), friends.IsFriend(3), friends.friends.Count));
    }
}
