// What the tests share: a clean world in a fresh data folder, the frame loop, the start's scene
// table and commands, and the servers' stand-in on a free loopback port.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Harness : IDisposable
{
    protected Harness()
    {
        if (CNetworkManager.Instance != null) CNetworkManager.Instance.Disconnect();
        foreach (GameObject root in Player.Roots) UnityEngine.Object.DestroyImmediate(root);
        Player.Exceptions.Clear();
        DoOnMainThread.ExecuteOnMainThread.Clear();
        DuelServer.Matchmaking.BotAfterSeconds = 2;
        DuelServer.Matchmaking.TimeoutSeconds = 60;
        DuelServer.MatchServer.RefuseLogins = false;
        DuelServer.Backend.Maintenance = null;
        DuelServer.Backend.MinVersion = null;
        Application.HasQuit = false;
        DuelServer.Duel.Innings = 3;
        Time.timeScale = 1f;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "duel-tests", Guid.NewGuid().ToString("N"));
        // The sign-in stand-in lives on, as the device's client would; a fresh data folder is a device signed out.
        Firebase.Auth.FirebaseAuth.DefaultInstance.SignOut();
    }

    public void Dispose()
    {
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>Runs frames of game time without waiting for the clock.</summary>
    protected static void Frames(float seconds)
    {
        for (float t = 0f; t < seconds; t += Program.FrameTime) Player.Frame(Program.FrameTime);
    }

    /// <summary>Loads a scene built by build, as the engine loads one of the table.</summary>
    protected static void Scene(Action build)
    {
        SceneManager.Register(99, "Fixture", build);
        SceneManager.Load(99);
    }

    private string server;

    /// <summary>The game as the start runs it, against the test's own servers' stand-in, on its title.</summary>
    protected void Boot()
    {
        server = Program.ConnectServers(server);
        Scenes.Register();
        SceneManager.LoadScene((int)LevelManager.SCENE.INIT);
        Until(() => TitleSceneManager.Instance != null);
        Program.RunFrames(Program.FrameTime);
    }

    /// <summary>On the title, agrees to both terms and taps a login button (Guest, Google or Facebook).</summary>
    protected static void AgreeAndLogin(string button)
    {
        Run("click UIToggle#1.Set true", "click UIToggle#2.Set true", "click PopupTerms.CheckToggles", "click UITitle.OnClick" + button + "Login");
    }

    /// <summary>Agrees to the terms and signs in as a guest, up to the lobby's home.</summary>
    protected void SignIn()
    {
        Boot();
        AgreeAndLogin("Guest");
        Until(() => SceneManager.GetActiveScene().name == "Lobby" && Screen().Contains("_lbTeamName"));
    }

    /// <summary>Signs in and plays on the home until the game scene has dealt the first turn.</summary>
    protected void StartMatch()
    {
        SignIn();
        Run("click PopupTutorial.OnClickBG", "click UIHome.OnClickPlay");
        Until(() => GamePlayManager.Instance != null && GamePlayManager.Instance.TurnStartMsg != null, 20f);
    }

    /// <summary>Plays a one-inning match, faster than real time, until the game-over popup shows.</summary>
    protected void PlayToTheEnd()
    {
        DuelServer.Duel.Innings = 1;
        StartMatch();
        Time.timeScale = 4f;
        PlayerPrefManager.Instance.SetIntForKey("decision_time_01", 3);
        Until(() => Screen().Contains("PopupGameOver"), 120f);
    }

    /// <summary>How many of the asset the signed-in team owns.</summary>
    protected static int Own(string assetCode)
    {
        InventoryAsset asset = GameContext.Instance.Inventory.GetOwnAsset(assetCode);
        return asset == null ? 0 : asset.GetTotalCnt();
    }

    protected static string Run(params string[] commands)
    {
        return string.Concat(commands.Select(Program.Command));
    }

    protected static string Screen() { return Program.Screen(); }

    /// <summary>Runs the frame loop, in real time so that replies come in, until the condition holds.</summary>
    protected static void Until(Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0f; !condition(); t += Program.FrameTime)
        {
            Assert.True(t < seconds, "timed out; the screen:\n" + Screen());
            Program.RunFrames(Program.FrameTime);
        }
    }
}
