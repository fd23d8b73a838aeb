// Stand-in of the Firebase Authentication client (Firebase.Auth). A sign-in completes at once with
// a local account, anonymous or from a Google or Facebook credential; nothing goes over the network.
// The signed-in account is kept in a file, as the real client restores its last session, and so is
// the user that each provider account has (signed in with it, or linked to it).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    /// <summary>Proof of a sign-in with a provider: the provider and the account it names.</summary>
    public sealed class Credential
    {
        internal readonly string provider;
        internal readonly string account;
        internal Credential(string provider, string account) { this.provider = provider; this.account = account; }

        /// <summary>The provider account that the credential names, as "provider:account".</summary>
        internal string key { get { return provider + ":" + account; } }
    }

    public static class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken) { return new Credential("google.com", idToken); }
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) { return new Credential("facebook.com", accessToken); }
    }

    public sealed class FirebaseUser
    {
        public string UserId { get; internal set; }
        public string DisplayName { get; internal set; }
        public string Email { get; internal set; }
        public Uri PhotoUrl { get; internal set; }
        public bool IsAnonymous { get; internal set; }

        /// <summary>An ID token that names this user, as the backend reads it.</summary>
        public Task<string> TokenAsync(bool forceRefresh)
        {
            return Task.FromResult("local-id-token." + UserId);
        }

        /// <summary>Turns this (guest) account into one signed in with the provider; its user id stays,
        /// and a later sign-in with that provider account gets it. It fails when the provider account
        /// already has another user.</summary>
        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential)
        {
            string owner = FirebaseAuth.UserOf(credential);
            if (owner != null && owner != UserId)
                return Task.FromException<FirebaseUser>(new InvalidOperationException("This credential is already associated with a different user account."));
            IsAnonymous = false;
            DisplayName = credential.account;
            FirebaseAuth.Keep(credential, UserId);
            FirebaseAuth.DefaultInstance.Save();
            return Task.FromResult(this);
        }
    }

    public sealed class FirebaseAuth
    {
        private static FirebaseAuth instance;

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                if (instance == null) { instance = new FirebaseAuth(); instance.Restore(); }
                return instance;
            }
        }

        public FirebaseUser CurrentUser { get; private set; }
        public event EventHandler StateChanged;

        private static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "firebase_user.txt"); } }
        internal static string LinksPath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "firebase_links.txt"); } }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            return SignIn(new FirebaseUser { UserId = Guid.NewGuid().ToString("N"), DisplayName = "", Email = "", IsAnonymous = true });
        }

        /// <summary>The same provider account always gets the same user id.</summary>
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (credential == null || string.IsNullOrEmpty(credential.account))
                return Task.FromException<FirebaseUser>(new ArgumentException("invalid credential"));
            string uid = UserOf(credential);
            if (uid == null)
            {
                uid = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(credential.key))).Substring(0, 28).ToLowerInvariant();
                Keep(credential, uid);
            }
            return SignIn(new FirebaseUser { UserId = uid, DisplayName = credential.account, Email = "", IsAnonymous = false });
        }

        /// <summary>The user that the provider account has, or null.</summary>
        internal static string UserOf(Credential credential)
        {
            string key = credential.key + "=";
            return File.Exists(LinksPath) ? File.ReadAllLines(LinksPath).Where(l => l.StartsWith(key)).Select(l => l.Substring(key.Length)).LastOrDefault() : null;
        }

        internal static void Keep(Credential credential, string uid)
        {
            File.AppendAllLines(LinksPath, new[] { credential.key + "=" + uid });
        }

        private Task<FirebaseUser> SignIn(FirebaseUser user)
        {
            CurrentUser = user;
            Save();
            StateChanged?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(user);
        }

        public void SignOut()
        {
            CurrentUser = null;
            Save();
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void Save()
        {
            if (CurrentUser == null) File.Delete(FilePath);
            else File.WriteAllLines(FilePath, new[] { CurrentUser.UserId, CurrentUser.IsAnonymous.ToString(), CurrentUser.DisplayName ?? "" });
        }

        private void Restore()
        {
            if (!File.Exists(FilePath)) return;
            string[] lines = File.ReadAllLines(FilePath);
            CurrentUser = new FirebaseUser { UserId = lines[0], IsAnonymous = bool.Parse(lines[1]), DisplayName = lines.Length > 2 ? lines[2] : "", Email = "" };
        }
    }
}
