// The shared classes that the jobs rest on: the team's state from the backend's replies, the popup
// stack, the timer, the sound players' fades and the kept settings.
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own small scene with Scenes.Add and calls the class under test directly.
/// </summary>
public class SharedClassesTests : Harness
{
    [Fact]
    public void GameContextFillsTheTeamsStateFromReplies()
    {
        GameContext context = null;
        // Only AceUtil and GameContext are put in this scene.
        Scene(() => { Scenes.Add<AceUtil>("AceUtil"); context = Scenes.Add<GameContext>("GameContext"); });

        context.SetTeamInfo(JsonMapper.ToObject("{\"teamName\":\"Gulls\",\"lv\":3,\"teamId\":7,\"duelPoint\":1350,\"inviteId\":\"G7\"}"));
        // AP has 5 free and 2 paid, so GetTotalCnt gives 7. The schedule is found through the code
        // T in its takeList and carries the VICTORY tag.
        context.SetApiInventory(JsonMapper.ToObject("{\"ownAssets\":[{\"assetCode\":\"AP\",\"freeCnt\":5,\"paidCnt\":2,\"attachments\":[]}]," +
            "\"deliverySchedules\":[{\"time\":10,\"tag\":\"VICTORY\",\"takeList\":[{\"assetCode\":\"T\",\"cnt\":1}]}]}"));
        // C2 then C1 arrive with no 2 and 1, and are read back ordered by no as C1,C2.
        context.SetEquippedDeck(JsonMapper.ToObject("{\"deckUnits\":[{\"assetCode\":\"C2\",\"no\":2},{\"assetCode\":\"C1\",\"no\":1}]}"));
        // The friend list is reset before friends are set. Removing team 2 then leaves only team
        // 3.
        context.ResetFriendList();
        context.SetFriends(JsonMapper.ToObject("{\"friends\":[{\"teamId\":2,\"teamName\":\"A\"},{\"teamId\":3,\"teamName\":\"B\"}]}"));
        context.SetFriendRequests(JsonMapper.ToObject("{\"requests\":[{\"teamId\":4,\"teamName\":\"C\",\"date\":5}]}"));
        context.RemoveFriend(2);
        // Gifts and mails end up in one listMessage, with the gift g before the mail m.
        context.SetPostBoxInfo(JsonMapper.ToObject("{\"mails\":[{\"mailId\":1,\"title\":\"m\",\"recvDate\":9}],\"gifts\":[{\"teamGiftId\":2,\"title\":\"g\",\"recvDate\":3}]}"));
        context.SetDailyRanksInfo(JsonMapper.ToObject("{\"ranks\":[{\"rank\":1,\"teamId\":7,\"duelPoint\":1350,\"lv\":3,\"teamName\":\"Gulls\"}]}"));

        Assert.Equal(("Gulls", 7, "G7"), (context.TeamInfo.teamName, context.TeamInfo.teamId, context.TeamInfo.inviteId));
        Assert.Equal(7, context.Inventory.GetOwnAsset("AP").GetTotalCnt());
        Assert.Equal("VICTORY", context.Inventory.GetDeliverySchedule("T").tag);
        Assert.Equal("C1,C2", context.EquippedDeck.GetDeckUnitsStr());
        Assert.Equal(new[] { 3 }, context.FriendList.friends.ConvertAll(f => f.teamId));
        Assert.Equal(4, context.FriendList.requests[0].teamId);
        Assert.Equal(new[] { "g", "m" }, context.PostBoxInfo.listMessage.ConvertAll(m => m.title));
        Assert.Equal("Gulls", context.DailyRanksInfo.ranks[0].teamName);
    }

    [Fact]
    public void PopupsStackWhenAccumulatingAndReplaceOtherwise()
    {
        PopupManager manager = null;
        Scene(() => manager = Scenes.Add<PopupManager>("PopupManager"));

        // PopupB, created with the second flag true, stacks on PopupA. Removing the top therefore
        // brings PopupA back as PopupOption.
        manager.CreatePopup("PopupA", false, true, go => go.AddComponent<PopupOption>());
        manager.CreatePopup("PopupB", true, false, go => go.AddComponent<PopupRanking>());
        UIPopup top = manager.GetTopMost();
        Assert.IsType<PopupRanking>(top);

        manager.RemovePopup();
        Assert.IsType<PopupOption>(manager.GetTopMost());
        // Removing PopupB again, after it is already gone, must leave PopupOption on top.
        manager.RemovePopup(top);
        Assert.IsType<PopupOption>(manager.GetTopMost());

        manager.CreatePopup("PopupB", true, false, go => go.AddComponent<PopupRanking>());
        // PopupC, created with the second flag false, replaces what was open, so one RemovePopup
        // leaves nothing.
        manager.CreatePopup("PopupC", false, false, go => go.AddComponent<PopupStage>());
        Assert.IsType<PopupStage>(manager.GetTopMost());
        manager.RemovePopup();
        Assert.Null(manager.GetTopMost());
    }

    [Fact]
    public void AceTimerCountsDownToItsCallbackAndUpWithoutOne()
    {
        AceTimer down = null, up = null;
        Scene(() => { down = Scenes.Add<AceTimer>("Down"); up = Scenes.Add<AceTimer>("Up"); });
        int called = 0;

        // 3700 seconds shows as 01:01:40, which is 1 hour, 1 minute and 40 seconds. The preset
        // timer starting at 5 counts up and must show 7 after 2 seconds.
        down.SetTimer(3700f, () => called++);
        up.SetTimer(5f, null, false, AceTimer.TIMER_TYPE.TIMER_PRESET);
        Assert.Equal("01:01:40", down.GetComponentInChildren<UILabel>().text);
        Frames(2f);
        Assert.Equal("7", up.GetComponentInChildren<UILabel>().text);

        // Resetting down to one second with a new callback: after 1.5 seconds it has fired once,
        // stopped and shows 0 left. The 3700-second countdown never fired.
        down.SetTimer(1f, () => called++);
        Frames(1.5f);
        Assert.Equal((1, false, 0f), (called, down.IsCounting(), down.GetRemainTime()));
        Assert.True(up.IsCounting());
    }

    [Fact]
    public void MusicFadesInFromSilenceAndNoSoundFadesBeforeOneIsPlayed()
    {
        BGMPlayer music = null;
        SoundPlayer sound = null;
        AudioSource source = null;
        Scene(() =>
        {
            music = Scenes.Add<BGMPlayer>("BGMPlayer");
            // The first of the music player's two audio slots is the source whose volume is
            // checked.
            source = Scenes.Set(music, "_listAudioSlot", Scenes.Children<AudioSourceSlot>("AudioSourceSlot", 2))[0].GetComponent<AudioSource>();
            sound = Scenes.Add<SoundPlayer>("SoundPlayer");
            Scenes.Set(sound, "_listAudioSlot", Scenes.Children<AudioSourceSlot>("AudioSourceSlot", 4));
        });
        source.time = 1f;

        // A fade from 0 over 2 seconds must put the volume between 0.3 and 0.7 at one second and
        // at exactly 1 by 2.5 seconds.
        music.PlayFadeIn(0f, 2f);
        Frames(1f);
        Assert.InRange(source.volume, 0.3f, 0.7f);
        Frames(1.5f);
        Assert.Equal(1f, source.volume);

        // Fading a sound that was never played must run without throwing. There is no assert
        // beyond that.
        sound.PlayFadeOut(0f, 1f, "select");
        sound.PlayFadeIn(0f, 1f, "select");
    }

    [Fact]
    public void SettingsStartOnAndOtherKeysReadEmpty()
    {
        PlayerPrefManager prefs = null;
        Scene(() => prefs = Scenes.Add<PlayerPrefManager>("PlayerPrefManager"));
        prefs.SetBoolForKey("music_on", false);

        // With nothing stored, sound, vibration and notification read true and agree_terms reads
        // false. music_on reads false because it was set just before.
        Assert.Equal(new[] { false, true, true, true, false }, new[] { "music_on", "sound_on", "vibration_on", "noti_on", "agree_terms" }.Select(prefs.GetBoolForKey));
        // With nothing stored, the three decision times read 10, 5 and 3, and lang reads as an
        // empty string.
        Assert.Equal((10, 5, 3, ""), (prefs.GetIntForKey("decision_time_01"), prefs.GetIntForKey("decision_time_02"), prefs.GetIntForKey("decision_time_03"), prefs.GetStringForKey("lang")));
        prefs.SetIntForKey("last_login_method", 3);
        // Clear drops the key, so it reads back as 0.
        prefs.Clear("last_login_method");
        Assert.Equal(0, prefs.GetIntForKey("last_login_method"));
    }
}
