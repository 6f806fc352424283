using System.Collections.Generic;
using Noodle;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Loads the leaderboard's scores and ranks through the social platform and reports scores and
/// opens the platform's screens through NoodleSocial. No profile photos here.
/// </summary>
public class ScoresAndAchievementsManager
{
    private const int SCORES_TO_LOAD = 25;

    private static ScoresAndAchievementsManager _instance;

    public ScoreLoadStates scoreLoadState = ScoreLoadStates.Done;
    public List<Score> friendScores = new List<Score>();
    public List<Score> globalScores = new List<Score>();
    public int friendRank = -1;
    public int globalRank = -1;
    public bool profilePhotosSupported = false;

    public static ScoresAndAchievementsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ScoresAndAchievementsManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The player's score, then friends' scores, then everyone's, each list highest first. After a
    /// new record the platform is sent the local best again if it does not have it yet, so that
    /// the ranks count it. Signed out, it ends at once with empty lists.
    /// </summary>
    public void LoadScores(bool newRecord)
    {
        this.friendScores = new List<Score>();
        this.globalScores = new List<Score>();
        if (!NoodleSocial.Instance.IsSignedIn())
        {
            this.scoreLoadState = ScoreLoadStates.Done;
            return;
        }

        NoodleSocial.NoodleLeaderboard leaderboard = this.GetLeaderboard(Leaderboards.Best_Score);
        this.scoreLoadState = ScoreLoadStates.LocalScore;
        ILeaderboard local = this.CreateLeaderboard(leaderboard.googleIdentifier, UserScope.Global, 1);
        local.LoadScores((bool localLoaded) => {
            if (newRecord && (local.localUserScore == null || local.localUserScore.value < leaderboard.localScore))
            {
                NoodleSocial.Instance.ReportScore(leaderboard.localScore, leaderboard.localIdentifier);
            }

            this.scoreLoadState = ScoreLoadStates.FriendsScores;
            ILeaderboard friends = this.CreateLeaderboard(leaderboard.googleIdentifier, UserScope.FriendsOnly, SCORES_TO_LOAD);
            friends.LoadScores((bool friendsLoaded) => {
                this.friendRank = this.AddScores(this.friendScores, friends);

                this.scoreLoadState = ScoreLoadStates.GlobalScores;
                ILeaderboard global = this.CreateLeaderboard(leaderboard.googleIdentifier, UserScope.Global, SCORES_TO_LOAD);
                global.LoadScores((bool globalLoaded) => {
                    this.globalRank = this.AddScores(this.globalScores, global);

                    this.scoreLoadState = ScoreLoadStates.Done;
                });
            });
        });
    }

    /// <summary>
    /// Keeps the best score locally (NoodleSocial reports it again after each sign-in).
    /// </summary>
    public void ReportScore(uint score, Leaderboards leaderboard)
    {
        NoodleSocial.NoodleLeaderboard noodleLeaderboard = this.GetLeaderboard(leaderboard);
        if (score > noodleLeaderboard.localScore)
        {
            noodleLeaderboard.localScore = score;
        }
        NoodleSocial.Instance.ReportScore(score, leaderboard.ToString());
    }

    public void ShowLeaderboard(Leaderboards leaderboard)
    {
        NoodleSocial.Instance.ShowLeaderboard(leaderboard.ToString());
    }

    public void ShowAchievements()
    {
        NoodleSocial.Instance.ShowAchievements();
    }

    /// <summary>
    /// Loads the player's name into the loaded scores that are theirs.
    /// </summary>
    public void LoadPlayerData(string playerId)
    {
        Social.LoadUsers(new string[] { playerId }, (IUserProfile[] users) => {
            foreach (IUserProfile user in users)
            {
                this.friendScores.ForEach(score => { if (score.playerId == user.id) score.alias = user.userName; });
                this.globalScores.ForEach(score => { if (score.playerId == user.id) score.alias = user.userName; });
            }
        });
    }

    public Texture GetProfilePhotoTexture(string playerId)
    {
        return null;
    }

    private NoodleSocial.NoodleLeaderboard GetLeaderboard(Leaderboards leaderboard)
    {
        foreach (NoodleSocial.NoodleLeaderboard noodleLeaderboard in NoodleSocial.Instance.socialIdentifiers.leaderboards)
        {
            if (noodleLeaderboard.localIdentifier == leaderboard.ToString())
            {
                return noodleLeaderboard;
            }
        }
        return null;
    }

    private ILeaderboard CreateLeaderboard(string id, UserScope userScope, int count)
    {
        ILeaderboard leaderboard = Social.CreateLeaderboard();
        leaderboard.id = id;
        leaderboard.userScope = userScope;
        leaderboard.range = new Range(1, count);
        return leaderboard;
    }

    /// <summary>
    /// Adds the loaded scores highest first, loads their players' names and returns the player's
    /// rank (-1 without one).
    /// </summary>
    private int AddScores(List<Score> scores, ILeaderboard leaderboard)
    {
        foreach (IScore score in leaderboard.scores)
        {
            scores.Add(new Score { score = score.value, playerId = score.userID });
        }
        scores.Sort((a, b) => b.score.CompareTo(a.score));
        foreach (Score score in scores)
        {
            this.LoadPlayerData(score.playerId);
        }
        return leaderboard.localUserScore != null ? leaderboard.localUserScore.rank : -1;
    }
}
