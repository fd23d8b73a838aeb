// Stand-in of the Facebook SDK for Unity (Facebook.Unity). A log-in completes at once with this
// machine's local Facebook account; nothing goes over the network.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    internal class LoginResult : ILoginResult
    {
        public AccessToken AccessToken { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Does nothing in this stub, unlike the Facebook SDK, where it logs an app activation
        /// event for the app's analytics.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>The local account: the setting GAME_FACEBOOK_ACCOUNT, or the machine's user name.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string user = Environment.GetEnvironmentVariable("GAME_FACEBOOK_ACCOUNT") ?? Environment.UserName;
            AccessToken.CurrentAccessToken = new AccessToken { TokenString = "facebook:" + user, UserId = user, Permissions = new List<string>(permissions) };
            callback?.Invoke(new LoginResult { AccessToken = AccessToken.CurrentAccessToken });
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }
    }
}
