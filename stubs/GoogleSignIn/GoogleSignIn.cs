// Stand-in of the Google Sign-In plug-in (namespace Google). SignIn completes at once with this
// machine's local Google account; nothing goes over the network.
using System;
using System.Threading.Tasks;

namespace Google
{
    public enum GoogleSignInStatusCode { SUCCESS = 0, CANCELED = 16, ERROR = 13 }

    public class GoogleSignInConfiguration
    {
        public bool RequestIdToken;
        public string WebClientId;
    }

    public class GoogleSignInUser
    {
        public string IdToken { get; internal set; }
        public string Email { get; internal set; }
    }

    public class GoogleSignIn
    {
        public static GoogleSignInConfiguration Configuration;
        public static readonly GoogleSignIn DefaultInstance = new GoogleSignIn();

        /// <summary>The local account: the setting GAME_GOOGLE_ACCOUNT, or the machine's user name.</summary>
        public Task<GoogleSignInUser> SignIn()
        {
            string email = Environment.GetEnvironmentVariable("GAME_GOOGLE_ACCOUNT") ?? Environment.UserName + "@google.local";
            return Task.FromResult(new GoogleSignInUser { Email = email, IdToken = "google:" + email });
        }

        public void SignOut() { }
    }
}
