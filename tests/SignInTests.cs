// The start, the title and sign-in, run through the start's scene table and typed commands.
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Tests drive the game only through the harness: Boot starts from the start scene, Run sends typed
/// commands such as clicks, waits, pause and keys, and Screen returns a text dump of labels as path
/// and value plus the list of open popups, which the assertions match. Until polls a condition, so
/// slow steps like scene loads are awaited rather than timed. Tests that need an unusual server set
/// DuelServer.Backend or the URL map before signing in.
/// </summary>
public class SignInTests : Harness
{
    [Fact]
    public void TheStartReachesTheTitleAndAsksForTheTermsFirst()
    {
        Boot();

        Assert.Contains("popups: PopupTerms", Screen());
        // With only the first toggle on, CheckToggles leaves PopupTerms open, so both toggles are
        // required before it closes.
        Run("click UIToggle#1.Set true", "click PopupTerms.CheckToggles");
        Assert.Contains("popups: PopupTerms", Screen());
        // The 0.6 second wait gives the popup time to close before the screen is read.
        Run("click UIToggle#2.Set true", "click PopupTerms.CheckToggles", "wait 0.6");
        Assert.Contains("popups: none", Screen());
    }

    [Fact]
    public void AGuestSignsInToTheLobbyAndTheNextStartSignsInAgain()
    {
        SignIn();
        string home = Screen();
        Assert.Contains("UILobby/StatusBar/_lbAp: 300", home);
        Assert.Contains("UILobby/UIHome/_lbTeamName: Team4", home);

        // The second Boot starts again from the start scene with no login clicks, so reaching the
        // lobby with Team4 shows the stored guest sign-in was reused.
        Boot();
        Until(() => SceneManager.GetActiveScene().name == "Lobby" && Screen().Contains("_lbTeamName"));
        Assert.Contains("UILobby/UIHome/_lbTeamName: Team4", Screen());
    }

    [Fact]
    public void AGoogleAccountGetsATeamOfItsOwn()
    {
        Boot();
        AgreeAndLogin("Google");
        Until(() => SceneManager.GetActiveScene().name == "Lobby" && Screen().Contains("_lbTeamName"));

        // Signing in with Google sets AuthType to the user value rather than the guest one.
        Assert.Equal(GameContext.AUTH_TYPE.AUTH_TYPE_USER, GameContext.Instance.AuthType);
        Assert.Contains("UILobby/UIHome/_lbTeamName: Team4", Screen());
    }

    [Fact]
    public void AFacebookAccountSignsIn()
    {
        Boot();
        AgreeAndLogin("Facebook");
        Until(() => SceneManager.GetActiveScene().name == "Lobby" && Screen().Contains("_lbTeamName"));

        Assert.Equal(FirebaseManager.LOGIN_METHOD.FACEBOOK_LOGIN, GameContext.Instance.LastLoginMethod);
        Assert.Contains("UILobby/UIHome/_lbTeamName: Team4", Screen());
    }

    [Fact]
    public void AGuestLinkedToGoogleKeepsItsTeam()
    {
        SignIn();
        Run("click UIHome.OnClickSetting", "click PopupOption.OnClickGoogle");
        // The lobby is already showing before linking, so the wait also requires LastLoginMethod
        // to change to Google.
        Until(() => SceneManager.GetActiveScene().name == "Lobby" && GameContext.Instance.LastLoginMethod == FirebaseManager.LOGIN_METHOD.GOOGLE_LOGIN && Screen().Contains("_lbTeamName"));

        // Linking turns the current user into a non-anonymous one, and the team stays Team4.
        Assert.False(FirebaseManager.Instance.auth.CurrentUser.IsAnonymous);
        Assert.Contains("UILobby/UIHome/_lbTeamName: Team4", Screen());
    }

    [Fact]
    public void LinkingAGuestToAnAccountWithATeamAsksWhetherToPlayWithThatTeam()
    {
        Boot();
        AgreeAndLogin("Google");
        Until(() => Screen().Contains("UILobby/UIHome/_lbTeamName: Team4"));
        // Signing out and playing as guest gives a second, separate team, Team5, while the Google
        // account keeps Team4.
        Run("click PopupTutorial.OnClickBG", "click UIHome.OnClickSetting", "click PopupOption.SignOut");
        Until(() => SceneManager.GetActiveScene().name == "Title" && Screen().Contains("Play as guest"));
        Run("click UITitle.OnClickGuestLogin");
        Until(() => Screen().Contains("UILobby/UIHome/_lbTeamName: Team5"));

        Run("click PopupTutorial.OnClickBG", "click UIHome.OnClickSetting", "click PopupOption.OnClickGoogle");
        // Because the Google account already owns a team, linking opens a confirm popup over the
        // options popup instead of linking at once.
        Until(() => Screen().Contains("popups: PopupOption, PopupCommonConfirm"));
        // Cancel keeps the anonymous guest and its Team5.
        Run("click PopupCommonConfirm.OnClickedCancel", "wait 0.5");
        Assert.True(FirebaseManager.Instance.auth.CurrentUser.IsAnonymous);
        Assert.Contains("UILobby/UIHome/_lbTeamName: Team5", Screen());

        Run("click PopupOption.OnClickGoogle");
        Until(() => Screen().Contains("popups: PopupOption, PopupCommonConfirm"));
        // OK switches to the Google account, and the lobby shows Team4 again.
        Run("click PopupCommonConfirm.OnClickedOK");
        Until(() => SceneManager.GetActiveScene().name == "Lobby" && Screen().Contains("UILobby/UIHome/_lbTeamName: Team4"));
    }

    [Fact]
    public void AServerInMaintenanceShowsItsNoticeAndOkQuits()
    {
        // The backend is set before Boot so the sign-in reply carries the maintenance notice.
        DuelServer.Backend.Maintenance = "2026-12-16 06:00 UTC";
        Boot();
        AgreeAndLogin("Guest");
        Until(() => Screen().Contains("PopupServerMaintenance(Clone)/_lbDate: 2026-12-16 06:00 UTC"));
        Assert.Contains("PopupServerMaintenance(Clone)/_lbDescr: The game is under maintenance.", Screen());

        Run("click PopupServerMaintenance.OnClickOK");
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void AnOldClientIsAskedToUpdateAndOkOpensTheStoreAndQuits()
    {
        DuelServer.Backend.MinVersion = new System.Version(1, 1, 0);
        Boot();
        AgreeAndLogin("Guest");
        Until(() => Screen().Contains("PopupUpdateInfo(Clone)/_lbDescr: A new version of the game is out."));

        Run("click PopupUpdateInfo.OnClickOK");
        Assert.Equal("https://store.example/duel-baseball", Application.OpenedUrls.Last());
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void AReplyThatIsNotJsonShowsTheRestartAlert()
    {
        Boot();
        // Listening on port 0 lets the system pick a free port; the listener is stopped at once so
        // HttpListener can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string page = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        var proxy = new HttpListener();
        proxy.Prefixes.Add(page);
        proxy.Start();
        // A background task answers the single request with an HTML body instead of JSON.
        Task.Run(() =>
        {
            HttpListenerResponse reply = proxy.GetContext().Response;
            reply.OutputStream.Write(Encoding.UTF8.GetBytes("<html><body>502 Bad Gateway</body></html>"));
            reply.Close();
        });
        // Requests to the game server address are routed to the local listener.
        UnityEngine.Networking.UrlMap.Map("https://duel-server.example/", page);

        AgreeAndLogin("Guest");
        Until(() => Screen().Contains("popups: PopupCommonAlert"));
        // After the failed reply, the client is no longer marked as requesting.
        Assert.False(PelveVio.Instance.IsRequesting);
        proxy.Stop();
    }

    [Fact]
    public void ResumingRefreshesTheSignIn()
    {
        SignIn();
        Boot();
        Until(() => SceneManager.GetActiveScene().name == "Lobby" && Screen().Contains("_lbTeamName"));
        string token = PelveVio.Instance.GetDuelToken();

        // After pause and resume, the duel token differs from the one read before, which shows the
        // sign-in was refreshed.
        Run("pause", "resume");
        Until(() => PelveVio.Instance.GetDuelToken() != token);

        Assert.Contains("UILobby/StatusBar/_lbAp: 300", Screen());
    }

    [Fact]
    public void ChangingTheLanguageReloadsTheLobbyInIt()
    {
        SignIn();
        // Toggle 7 picks a language and Escape closes the options; the wait ends once a card name
        // shows in the new language.
        Run("click UIHome.OnClickSetting", "click PopupOption.OnClickLanguage", "click UIToggle#7.Set true", "key Escape");
        Until(() => Screen().Contains("_lpCardName: 카드 01"));

        // The choice is stored under the "lang" key.
        Assert.Equal("KO", PlayerPrefManager.Instance.GetStringForKey("lang"));
    }
}
