/*
 * A Google Play Games implementation of the social calls. Initialize runs only once: it configures
 * and activates the platform, then signs in automatically unless a PlayerPrefs flag says not to.
 * That flag is cleared by each successful sign-in and set by each failure or sign-out, through
 * OnAuthenticationChanged and on resume. When signed out, reporting scores and incrementing
 * achievements sign in first only while the flag allows automatic sign-in.
 */
namespace Noodle {

    using System;
    using UnityEngine;
    using GooglePlayGames;
    using GooglePlayGames.BasicApi;

    public class NoodleSocialGooglePlay : NoodleSocial.NoodleSocialBaseImplementation {
        bool m_IsInitialized = false;
        bool m_WasAuthenticated = false;

        #region INTERFACES

        public override void Initialize() {
            if (m_IsInitialized) { return; } // Initialize onlf once.
            else { m_IsInitialized = true; }

            // Initialize Google Play Games
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                  .Build();
            PlayGamesPlatform.InitializeInstance(config);

            if (Debug.isDebugBuild) {
                // log verbose output for debugging, but remove this in production (verbose by default in debug builds)
                PlayGamesPlatform.DebugLogEnabled = true;
            }

            // activates PlayGamesPlatform and sets the static PlayGamesPlatform.Instance singleton to reference it
            PlayGamesPlatform.Activate();

            if (ShouldAutoSignIn()) {
                // Going through NoodleSocial.Authenticate means the static listeners, and so
                // remote score loading, also run on the automatic sign-in.
                NoodleSocial.Instance.Authenticate(AuthCallbackChangeAutoSignIn);    // this basically doesn't let the game access social networks before it has been verified. probably a useful...
            }

            // Removing before adding keeps the handler from being registered twice.
            NoodleSocial.OnAuthenticationChanged -= AuthCallbackChangeAutoSignIn;
            NoodleSocial.OnAuthenticationChanged += AuthCallbackChangeAutoSignIn;
        }


        #pragma warning disable 1634, 1691

        #region REAL TIME API				

        public override bool SignOut() {
            // The flag is set first so later calls do not sign straight back in; returning true
            // makes NoodleSocial tell listeners the player is signed out.
            DisableAutoSignIn();
            PlayGamesPlatform.Instance.SignOut();
            return true;
        }


        public override void ReportScore(long score, string leaderboardIdentifier, System.Action<bool> callback = null) {
            if (IsSignedIn()) {
                Social.ReportScore(score, leaderboardIdentifier, callback);
            }
            else if (ShouldAutoSignIn()) {
                Authenticate((authed) => {
                    if (authed) {
                        Social.ReportScore(score, leaderboardIdentifier, callback);
                    }
                });
            }
        }


        public override void UnlockAchievementIncrement(string achievementIdentifier, double increment, System.Action<bool> callback = null) {
            if (IsSignedIn()) {
                // The increment is truncated to an int, so 2.7 becomes 2.
                PlayGamesPlatform.Instance.IncrementAchievement(achievementIdentifier, (int)increment, callback);
            }
            else if (ShouldAutoSignIn()) {
                Authenticate((authed) => {
                    if (authed) {
                        PlayGamesPlatform.Instance.IncrementAchievement(achievementIdentifier, (int)increment, callback);
                    }
                });
            }
        }

        /// <summary>
        /// Shown on explicit request, so it signs in when needed without checking the auto sign-in
        /// flag.
        /// </summary>
        public override void ShowLeaderboard(string leaderboardID) {
            if (IsSignedIn()) {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
            }
            else {
                Authenticate((authed) => {
                    if (authed) {
                        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
                    }
                });
            }
        }

        #pragma warning restore 1634, 1691				
        #endregion


        #region AUTO SIGN IN				
        protected void AuthCallbackChangeAutoSignIn(bool authenticated) {
            if (authenticated) {
                m_WasAuthenticated = true;
                EnableAutoSignIn();
            }
            else {
                m_WasAuthenticated = false;
                DisableAutoSignIn();
            }
        }

        /// <summary>
        /// 1 means skip automatic sign-in; a missing key reads as 0, so a first run tries to sign
        /// in.
        /// </summary>
        const string m_ignoreGoogleAutoSignInKey = "Noodle.SocialManager.ignoreGoogleAutoSignInKey";
        void EnableAutoSignIn() {
            PlayerPrefs.SetInt(m_ignoreGoogleAutoSignInKey, 0);
        }

        void DisableAutoSignIn() {
            PlayerPrefs.SetInt(m_ignoreGoogleAutoSignInKey, 1);
        }

        bool ShouldAutoSignIn() {
            return PlayerPrefs.GetInt(m_ignoreGoogleAutoSignInKey, 0) == 0;
        }
        #endregion

        // DELEGATE
        public override void ImplementationOnApplicationPause(bool isPaused) {
            if (!isPaused) {
                // Things may have been signed in or out while we were paused.  
                if (IsSignedIn() != ShouldAutoSignIn()) {
                    AuthCallbackChangeAutoSignIn(IsSignedIn());
                }
            }
        }
        #endregion DELEGATE
    }
}
