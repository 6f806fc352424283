// Stands in for GooglePlayGames.PlayGamesPlatform of the Google Play Games plugin, the platform
// behind UnityEngine.Social. No service is reached: sign-in succeeds for one local player; scores
// and achievement progress reported in this run are kept in the static dictionaries below, and a
// leaderboard load returns the kept score as its only entry. The screens are only logged.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Range = UnityEngine.SocialPlatforms.Range;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>Best score reported per leaderboard id.</summary>
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        /// <summary>Highest progress (100 = unlocked) reported per achievement id.</summary>
        public static readonly Dictionary<string, double> achievementProgress = new Dictionary<string, double>();
        /// <summary>Steps added per incremental achievement id.</summary>
        public static readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }

        private readonly LocalPlayer _localUser = new LocalPlayer();

        /// <summary>Starts a fresh platform whose player is not signed in yet.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored here, unlike the plugin, which builds its client from
            // it.
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null)
            {
                Instance = new PlayGamesPlatform();
            }
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public void SignOut()
        {
            _localUser.authenticated = false;
            Debug.Log("[PlayGames] signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = _localUser.authenticated;
            if (ok)
            {
                long best;
                scores[board] = scores.TryGetValue(board, out best) ? Math.Max(best, score) : score;
            }
            if (callback != null) callback(ok);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = _localUser.authenticated;
            if (ok)
            {
                double was;
                achievementProgress[achievementID] = achievementProgress.TryGetValue(achievementID, out was) ? Math.Max(was, progress) : progress;
            }
            if (callback != null) callback(ok);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            bool ok = _localUser.authenticated;
            if (ok)
            {
                int was;
                achievementSteps.TryGetValue(achievementID, out was);
                achievementSteps[achievementID] = was + steps;
            }
            if (callback != null) callback(ok);
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard(this);
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            List<IUserProfile> users = new List<IUserProfile>();
            // Only the local player can be found here, unlike the plugin, which loads the profiles
            // of the given ids from the service.
            if (Array.IndexOf(userIDs, _localUser.id) >= 0) users.Add(_localUser);
            callback(users.ToArray());
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("[PlayGames] leaderboards screen");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("[PlayGames] leaderboard screen " + leaderboardId);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[PlayGames] achievements screen");
        }

        private class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName { get { return "Player"; } }
            public string id { get { return "local-player"; } }

            public void Authenticate(Action<bool> callback)
            {
                // Sign-in here always succeeds at once, unlike the plugin, where it can fail and
                // the callback then gets false.
                authenticated = true;
                Debug.Log("[PlayGames] signed in as " + userName);
                if (callback != null) callback(true);
            }
        }

        private class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string formattedValue { get { return value.ToString(); } }
            public string userID { get; set; }
            public int rank { get; set; }
        }

        /// <summary>Friends or everyone alike: the local player is the only player.</summary>
        private class Leaderboard : ILeaderboard
        {
            private readonly PlayGamesPlatform _platform;

            public Leaderboard(PlayGamesPlatform platform)
            {
                _platform = platform;
                scores = new IScore[0];
            }

            public string id { get; set; }
            public UserScope userScope { get; set; }
            public Range range { get; set; }
            public TimeScope timeScope { get; set; }
            public IScore localUserScore { get; private set; }
            public uint maxRange { get; private set; }
            public IScore[] scores { get; private set; }

            /// <summary>Fails while signed out and when no score has been kept for this id.</summary>
            public void LoadScores(Action<bool> callback)
            {
                long value = 0;
                // Range, user scope and time scope are ignored here, whereas the plugin passes
                // them to the service to choose which scores to load.
                bool ok = _platform._localUser.authenticated && PlayGamesPlatform.scores.TryGetValue(id, out value);
                if (ok)
                {
                    localUserScore = new Score { leaderboardID = id, value = value, userID = _platform._localUser.id, rank = 1 };
                    scores = new IScore[] { localUserScore };
                    maxRange = 1;
                }
                callback(ok);
            }
        }
    }
}
