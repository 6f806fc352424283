/*
 * A Unity singleton that fronts leaderboards and achievements. It maps the local IDs in
 * socialIdentifiers to Google Play IDs and forwards each request to a platform object, m_impl,
 * created in Awake. Unity lifecycle messages are passed on to m_impl. Every sign-in result is also
 * sent to OnAuthenticationChanged; a successful sign-in loads the player's remote scores and
 * reports the best known score for each leaderboard. A leaderboard's score is the larger of a best
 * stored in PlayerPrefs and the last score loaded from the server.
 */
namespace Noodle {

    using System;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;
    using GooglePlayGames.BasicApi;

    public class NoodleSocial : NoodleSingleton<NoodleSocial> {

        /// <summary>
        /// Raised for every leaderboard after the local scores load in Awake, and afterwards only
        /// when a remote load changes a leaderboard's combined score.
        /// </summary>
        public static event System.Action<NoodleLeaderboard> OnLeaderboardUpdated;
        public static event System.Action<bool> OnAuthenticationChanged;

        public NoodleSocialIdentifiers socialIdentifiers;
        NoodleLeaderboard[] Leaderboards {
            get { return socialIdentifiers.leaderboards; }
        }
        NoodleAchievement[] Achievements {
            get { return socialIdentifiers.achievements; }
        }

        /// <summary>
        /// Stays null when Awake returns early; the lifecycle forwarders check for that, but the
        /// public methods call it directly.
        /// </summary>
        NoodleSocialBaseImplementation m_impl;

        protected override void Awake() {
            base.Awake();
            if (!IsValidSingleton)
                return;

            if (socialIdentifiers == null) {
                Debug.LogError("[NoodleSocial] ERROR! Could not locate social identifiers.");
                return;
            }

            // Create the appropriate implementation class based on platform.
            // if we want to support multiple platforms we'll have to dynamically
            // create the implementation class base don the runtime platform rather than compiling in the GP version
            m_impl = new NoodleSocialGooglePlay();

            // Local bests are loaded before Initialize, which may start a sign-in, so listeners
            // see the stored scores before any remote result.
            LoadLocalLeaderboardScores();
            m_impl.Initialize();            // to initialize as early as possible for external plugins
            m_impl.ImplementationAwake();
        }

        void Start() {
            if (m_impl != null) {
                m_impl.ImplementationStart();
            }
        }

        void OnEnable()
        {
            if (m_impl != null) {
                m_impl.ImplementationOnEnable();
            }
        }

        void Update() {
            if (m_impl != null) {
                m_impl.ImplementationUpdate();
            }
        }

        void OnDestroy() {
            if (m_impl != null) {
                m_impl.ImplementationOnDestroy();
            }
        }

        void OnApplicationFocus(bool hasFocus) {
            if (m_impl != null) {
                m_impl.ImplementationOnApplicationFocus(hasFocus);
            }
        }

        void OnApplicationPause(bool isPaused) {
            if (m_impl != null) {
                m_impl.ImplementationOnApplicationPause(isPaused);
            }
        }

        #region PUBLIC INTERFACE
        public bool IsSignedIn() {
            return m_impl.IsSignedIn();
        }

        public void Authenticate(System.Action<bool> callback = null) {
            if (callback != null) {
                // The caller's callback runs before the static listeners, which may start remote
                // score loading.
                Action<bool> func = delegate (bool authenticated) {     
                    callback(authenticated);                            // we want to call the original callback ASAP
                    CallStaticAuthListeners(authenticated);             // call this directly after
                };
                m_impl.Authenticate(func);
            } else {
                m_impl.Authenticate(CallStaticAuthListeners);
            }
        }

        public void ReportScore(long score, string leaderboardIdentifier, System.Action<bool> callback = null) {
            // An unknown local ID logs an error and sends an empty ID to the implementation.
            string storeSpecificLeaderboardID = NoodleSocial.Instance.GetStoreSpecificLeaderboardID(leaderboardIdentifier);
            m_impl.ReportScore(score, storeSpecificLeaderboardID, callback);
        }

        /// <summary>
        /// The identifier is passed on as given; the callback gets the loaded score, or -1 if no
        /// local user score is present.
        /// </summary>
        public void GetPlayerHighScore(string leaderboardIdentifier, System.Action<int> callback = null) {
            m_impl.LoadLeaderboardScore(leaderboardIdentifier, callback);
        }

        /// <summary>
        /// The implementation maps the local ID itself and calls back -1 when signed out or when
        /// loading fails.
        /// </summary>
        public void GetGlobalLeaderboardRank(string leaderboardIdentifier, System.Action<int> callback = null) {
            m_impl.GetGlobalLeaderboardRank(leaderboardIdentifier, callback);
        }

        public void GetNumEntriesInLeaderboard(string leaderboardIdentifier, System.Action<int> callback = null) {
            m_impl.GetNumEntriesInLeaderboard(leaderboardIdentifier, callback);
        }

        public void UnlockAchievement(string achievementIdentifier, System.Action<bool> callback = null) {
            string storeSpecificAchievementID = NoodleSocial.Instance.GetStoreSpecificAchievementID(achievementIdentifier);
            m_impl.UnlockAchievement(storeSpecificAchievementID, callback);
        }

        public void UnlockAchievementIncrement(string achievementIdentifier, double increment, System.Action<bool> callback = null) {
            string storeSpecificAchievementID = NoodleSocial.Instance.GetStoreSpecificAchievementID(achievementIdentifier);
            m_impl.UnlockAchievementIncrement(storeSpecificAchievementID, increment, callback);
        }

        public void SignOut() {
            // The base implementation returns false, so listeners hear about a sign-out only from
            // implementations that report one.
            bool didSignOut = m_impl.SignOut();
            if (didSignOut) {
                // Android needed this:
                CallStaticAuthListeners(false);
            }
        }

        public void ShowAchievements() {
            m_impl.ShowAchievements();
        }

        public void ShowLeaderboards() {
            m_impl.ShowLeaderboards();
        }

        public void ShowLeaderboard(string localID) {
            m_impl.ShowLeaderboard(GetStoreSpecificLeaderboardID(localID));
        }
        #endregion PUBLIC INTERFACE


        #region HELPER METHODS
        void CallStaticAuthListeners(bool authenticated) {
            if (OnAuthenticationChanged != null) {
                OnAuthenticationChanged(authenticated);
            }

            // if they authenitcated for the first time, load the leaderboard scores specific to them            
            if (authenticated) {
                LoadRemoteLeaderboardScores();
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with a matching local ID; the null result is
        /// logged.
        /// </summary>
        NoodleLeaderboard GetLeaderboardWithLocalId(string localId) {
            for (int i = 0; i < this.Leaderboards.Length; i++) {
                if (this.Leaderboards[i].localIdentifier.Equals(localId)) {
                    return this.Leaderboards[i];
                }
            }

            Debug.LogError("[NoodleSocial] No leaderboard found with localId: " + localId);
            return null;
        }

        NoodleAchievement GetAchievementWithLocalId(string localId) {
            for (int i = 0; i < this.Achievements.Length; i++) {
                if (this.Achievements[i].localIdentifier.Equals(localId)) {
                    return this.Achievements[i];
                }
            }

            Debug.LogError("[NoodleSocial] No achievement found with localId: " + localId);
            return null;
        }

        string GetStoreSpecificLeaderboardID(string localId) {
            NoodleLeaderboard leaderboard = GetLeaderboardWithLocalId(localId);

            return (leaderboard != null) ? leaderboard.googleIdentifier : string.Empty;
        }

        string GetStoreSpecificAchievementID(string localId) {
            NoodleAchievement achievement = GetAchievementWithLocalId(localId);

            return (achievement != null) ? achievement.googleIdentifier : string.Empty;
        }

        /// <summary>
        /// Runs after each successful authentication. For every leaderboard it starts a remote load
        /// and then, without waiting for it, reports the current combined score.
        /// </summary>
        void LoadRemoteLeaderboardScores() {
            for (int i = 0; i < this.Leaderboards.Length; i++) {
                // The copy gives each callback its own leaderboard index instead of the loop
                // variable.
                int index = i;
                string googlePlayLeaderboardID = GetStoreSpecificLeaderboardID(this.Leaderboards[i].localIdentifier);

                m_impl.LoadLeaderboardScore(googlePlayLeaderboardID, (score) => {
                    // -1 marks a failed load, which leaves remoteScore untouched.
                    this.Leaderboards[index].hasLoadedRemoteScore = score != -1;

                    if (score != -1) {
                        long wasScore = this.Leaderboards[index].score;
                        this.Leaderboards[index].remoteScore = score;

                        // The event fires only when the combined score moves. With a local best of
                        // 120, a remote 95 leaves the score at 120 and raises nothing, while a
                        // remote 150 raises it to 150.
                        if (this.Leaderboards[index].score != wasScore && OnLeaderboardUpdated != null) {
                            OnLeaderboardUpdated(this.Leaderboards[index]);
                        }
                    }
                });

                //don't wait: leaderboard scores only actually get posted when the leaderboards are first loaded
                // so we always need to report them to the server in case a score is there we don't know about
                ReportScore(this.Leaderboards[i].score, this.Leaderboards[i].localIdentifier);
            }
        }

        void LoadLocalLeaderboardScores() {
            for (int i = 0; i < this.Leaderboards.Length; i++) {
                // hasLoadedLocalScore is not set here, so the first read of localScore loads from
                // PlayerPrefs again.
                this.Leaderboards[i].LoadLocalScoreFromDisk();

                // In case things was loaded.
                if (OnLeaderboardUpdated != null) {
                    OnLeaderboardUpdated(this.Leaderboards[i]);
                }
            }
        }
        #endregion PRIVATE HELPER METHODS

        [Serializable]
        public class NoodleLeaderboard {
            public string localIdentifier;
            public string appleIdentifier;
            public string googleIdentifier;
            public string steamIdentifier;
            [NonSerialized] public bool hasLoadedLocalScore;

            long _localScore;
            [NonSerialized] public long remoteScore;
            [NonSerialized] public bool hasLoadedRemoteScore;

            /// <summary>
            /// Best of local and remote, e.g. local 120 and remote 95 gives 120.
            /// </summary>
            public long score {
                // localScore loads lazily, so reading score can touch PlayerPrefs.
                get { return Math.Max(localScore, remoteScore); }
            }

            public long LoadLocalScoreFromDisk() {
                // Load locally stored high score for this leaderboard
                _localScore = PlayerPrefs.GetInt(GetLocalLeaderboardId(), 0);
                return _localScore;
            }

            public long localScore {
                get {
                    if (!hasLoadedLocalScore) {
                        hasLoadedLocalScore = true;
                        _localScore = LoadLocalScoreFromDisk();
                    }
                    return _localScore;
                }
                set {
                    _localScore = value;

                    // PlayerPrefs stores an int, so values outside int range do not survive the
                    // cast; each set writes to disk at once.
                    PlayerPrefs.SetInt(GetLocalLeaderboardId(), (int)_localScore);
                    PlayerPrefs.Save();
                }
            }

            public string GetLocalLeaderboardId() {
                // A local ID of "best" gives the key "Noodle.NoodleSocial.LocalLeaderboards.best".
                return string.Format("Noodle.NoodleSocial.LocalLeaderboards.{0}", localIdentifier);
            }
        }

        [Serializable]
        public class NoodleAchievement {
            public string localIdentifier;
            public string appleIdentifier;
            public string googleIdentifier;
            public string steamIdentifier;
        }

        /// <summary>
        /// The base implementation works through Unity's Social API; the platform classes override
        /// what they need.
        /// </summary>
        public class NoodleSocialBaseImplementation	{
            #region INTERFACES
            public virtual void Initialize() {
                // Signs in through Social.Active directly, not through NoodleSocial.Authenticate,
                // so the static listeners are not told.
                Authenticate();
            }

            public virtual bool SignOut() {
                // MUST BE IMPLEMENTED IN PLATFORM SPECIFIC IMPLEMENTATION
                return false;
            }

            public virtual void Authenticate(Action<bool> callback = null) {
                Social.Active.localUser.Authenticate(callback);
            }

            public virtual bool IsSignedIn() {
                return Social.Active.localUser.authenticated;
            }

            public virtual void ReportScore(long score, string leaderboardIdentifier, Action<bool> callback = null) {
                // When signed out, the score is dropped and the callback is never called.
                if (IsSignedIn()) {
                    Social.ReportScore(score, leaderboardIdentifier, callback);
                }
            }

            public virtual void GetGlobalLeaderboardRank(string leaderboardIdentifier, Action<int> callback = null) {
                if (IsSignedIn()) {
                    string storeSpecificLeaderboardID = NoodleSocial.Instance.GetStoreSpecificLeaderboardID(leaderboardIdentifier);
                    // Rank, like the entry count below, comes from loading the leaderboard's
                    // scores; the callback gets -1 when signed out or when the load fails.
                    ILeaderboard lb = Social.CreateLeaderboard();
                    lb.id = storeSpecificLeaderboardID;
                    lb.LoadScores((bool success) => {
                        if (success) {
                            if (callback != null) {
                                callback(lb.localUserScore.rank);
                            }
                        } else {
                            if (callback != null) {
                                callback(-1);
                            }
                        }
                    });
                    return;
                }

                if (callback != null) {
                    callback(-1);
                }
            }

            public virtual void GetNumEntriesInLeaderboard(string leaderboardIdentifier, Action<int> callback = null) {
                if (IsSignedIn()) {
                    string storeSpecificLeaderboardID = NoodleSocial.Instance.GetStoreSpecificLeaderboardID(leaderboardIdentifier);
                    ILeaderboard lb = Social.CreateLeaderboard();
                    lb.id = storeSpecificLeaderboardID;
                    lb.LoadScores((bool success) => {
                        if (success) {
                            if (callback != null) {
                                // maxRange is taken as the number of entries on the leaderboard.
                                callback((int)lb.maxRange);
                            }
                        } else {
                            if (callback != null) {
                                callback(-1);
                            }
                        }
                    });
                    return;
                }

                if (callback != null) {
                    callback(-1);
                }
            }

            public virtual void UnlockAchievement(string achievementIdentifier, Action<bool> callback = null) {
                if (IsSignedIn()) {
                    // A progress value of 100 unlocks the achievement fully.
                    Social.ReportProgress(achievementIdentifier, 100, callback);
                }
            }

            public virtual void UnlockAchievementIncrement(string achievementIdentifier, double increment, Action<bool> callback = null) {
                if (IsSignedIn()) {
                    Social.ReportProgress(achievementIdentifier, increment, callback);
                }
                else {
                    // When signed out, it signs in first and reports only if sign-in succeeds;
                    // otherwise the callback is never called.
                    Authenticate((authed) => {
                        if (authed) {
                            Social.ReportProgress(achievementIdentifier, increment, callback);
                        }
                    });
                }
            }

            public virtual void ShowLeaderboards() {
                if (IsSignedIn()) {
                    Social.ShowLeaderboardUI();
                }
                else {
                    Authenticate((authed) => {
                       if (authed) {
                            Social.ShowLeaderboardUI();
                        }
                    });
                }
            }

            public virtual void ShowLeaderboard(string leaderboardID) {

            }

            public virtual void ShowAchievements() {
                if (IsSignedIn()) {
                    Social.ShowAchievementsUI();
                }
                else {
                    Authenticate((authed) => {
                        if (authed) {
                            Social.ShowAchievementsUI();
                        }
                    });
                }
            }

            // Google Play Wrappers. In case we need to de-couple...
            public virtual void LoadLeaderboardScore(string leaderboardIdentifier, Action<int> callback) {
                ILeaderboard leaderboard = Social.CreateLeaderboard();
                leaderboard.id = leaderboardIdentifier;
                leaderboard.LoadScores((bool success) => {
                    Debug.Log("[NoodleSocial] loaded leaderboard " + leaderboardIdentifier + " . success: " + success + " local user score: " + leaderboard.localUserScore);
                    if (callback != null) {
                        callback((leaderboard != null && leaderboard.localUserScore != null) ? (int)leaderboard.localUserScore.value : -1);
                    }
                });
            }
            #endregion INTERFACES

            #region DELEGATE
            /// <summary>
            /// Empty hooks called from NoodleSocial's matching Unity messages; subclasses override
            /// the ones they use.
            /// </summary>
            public virtual void ImplementationAwake() { }
            public virtual void ImplementationOnEnable() { }
            public virtual void ImplementationStart() { }
            public virtual void ImplementationUpdate() { }
            public virtual void ImplementationOnApplicationFocus(bool hasFocus) { }
            public virtual void ImplementationOnApplicationPause(bool isPaused) { }
            public virtual void ImplementationOnDisable() { }
            public virtual void ImplementationOnDestroy() { }
            #endregion DELEGATE
        }
    }
}
